/*
 * Exposes the results of a Streaming object on separate ports: score, donations, trends, peak
 * viewers, completed emoji count, gained subscribers, screenplay and the cancel flag. The stream
 * comes from the Streaming input or inspector field, and a null stream or an unrecognised port
 * returns null.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Streaming params")]
public class ExposeStreamingParamsNode : OperatorNode
{
    public Streaming Streaming;

    public float Score;

    public float Donations;

    public List<TrendName> Trends;

    public int maxViewers;

    public int numEmojiCompleted;

    public int gainedSubs;

    public string screenplay;

    public bool isCanceled;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            Streaming stream = GetInputValue<Streaming>("Streaming", Streaming);
            if (stream == null)
                return null;

            // Port names don't always match the stream's field names: Score reads streamingScore
            // and numEmojiCompleted reads numCompletedEmoji, so renaming either side means keeping
            // this mapping in step.
            if (port.fieldName.CompareTo("Score") == 0)
            {
                return stream.streamingScore;
            }else if(port.fieldName.CompareTo("Donations") == 0)
            {
                return stream.donations;
            }
            else if (port.fieldName.CompareTo("Trends") == 0)
            {
                return stream.trends;
            }
            else if (port.fieldName.CompareTo("maxViewers") == 0)
            {
                return stream.maxViewers;
            }
            else if (port.fieldName.CompareTo("numEmojiCompleted") == 0)
            {
                return stream.numCompletedEmoji;
            }
            else if (port.fieldName.CompareTo("gainedSubs") == 0)
            {
                return stream.gainedSubs;
            }
            else if (port.fieldName.CompareTo("screenplay") == 0)
            {
                return stream.screenplay;
            }
            else if (port.fieldName.CompareTo("isCanceled") == 0)
            {
                return stream.isCanceled;
            }

        }
        return null;
    }


}
