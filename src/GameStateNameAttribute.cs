/*
 * Attribute for a field that holds a game state name, with an optional filter; the parameterless
 * constructor sets filter to null, not to the empty initializer.
 */
using UnityEngine;

public class GameStateNameAttribute : PropertyAttribute
{
    public readonly string filter ="";

    public GameStateNameAttribute()
    {
        filter = null;
    }

    public GameStateNameAttribute(string filter)
    {
        this.filter = filter;
    }
}
