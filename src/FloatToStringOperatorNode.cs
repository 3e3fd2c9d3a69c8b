/*
 * Formats the float input as text through the locale manager in one of three styles, selected by
 * formatting.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/Float to String")]
public class FloatToStringOperatorNode : OperatorNode
{
    public enum FormattingType { Money, Integer, Decimal }
    public FormattingType formatting;
    public float inputFloat;
    public string outputString;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "outputString")
            {
                var inputRealFloat = GetInputValue<float>("inputFloat", inputFloat);

                if (formatting == FormattingType.Money)
                    return LocaleManager.formatMoney(inputRealFloat);
                else if (formatting == FormattingType.Integer)
                    return LocaleManager.formatNumber((long)inputRealFloat);
                else if (formatting == FormattingType.Decimal)
                    return LocaleManager.formatNumber(inputRealFloat, 2);
            }
        }

        return null;
    }
}
