// Stand-in for the Odin Inspector package: the inspector attributes the scripts carry (no effect at run time) and the LINQ helpers they call.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title, string subtitle = null, bool horizontalLine = true, bool bold = true) { }
    }
    public class HideInPlayModeAttribute : Attribute { }
    public class EnumToggleButtonsAttribute : Attribute { }
}

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source) action(item);
            return source;
        }
    }
}
