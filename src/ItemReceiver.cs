/*
 * Stores which youtubers an item may be given to, as a rule type plus an optional list of ids.
 * ToString and Parse use a text form: the type name, or a comma-separated list of ids for specific
 * receivers. CanGiveIt applies the rule, and only the AllReceivers type allows deletion.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public struct ItemReceiver
{
    [SerializeField] ReceiverType receiverType;
    [SerializeField] YoutuberID[] receivers;

    public bool CanGiveIt(YoutuberID youtuber) => CanGiveIt(youtuber, receiverType, receivers);
    public bool CanDeleteIt() => CanDeleteIt(receiverType);

    public override string ToString()
    {
        if (receiverType != ReceiverType.SpecificReceiver)
        {
            return receiverType.ToString();
        }

        // A specific rule with no receivers is written as NoneReceiver, so parsing it back yields
        // NoneReceiver.
        if (receivers == null || receivers.Length == 0)
        {
            return ReceiverType.NoneReceiver.ToString();
        }

        return string.Join(",", receivers);
    }

    public static ItemReceiver Parse(string data)
    {
        ItemReceiver temp = new ItemReceiver();

        if (data == ReceiverType.AllReceivers.ToString())
        {
            temp.receiverType = ReceiverType.AllReceivers;
        }
        else if (data == ReceiverType.NoneReceiver.ToString())
        {
            temp.receiverType = ReceiverType.NoneReceiver;
        }
        else if (data == ReceiverType.RoommatesOnly.ToString())
        {
            temp.receiverType = ReceiverType.RoommatesOnly;
        }
        else
        {
            temp.receiverType = ReceiverType.SpecificReceiver;
            string[] receives = data.Split(',');
            temp.receivers = new YoutuberID[receives.Length];
            for (int i = 0; i < temp.receivers.Length; i++)
            {
                YoutuberID receiverType;
                // An entry that does not parse keeps the enum's default value at that index.
                if (Enum.TryParse(receives[i], out receiverType))
                {
                    temp.receivers[i] = receiverType;
                }
            }
        }

        return temp;
    }

    public static bool CanGiveIt(YoutuberID youtuber, ReceiverType receiverType, YoutuberID[] receivers = null)
    {
        // The player is always allowed, whatever the rule.
        if (receiverType == ReceiverType.AllReceivers || youtuber == YoutuberID.you)
            return true;
        if (receiverType == ReceiverType.NoneReceiver)
            return false;

        // A specific rule with a null list falls through to the final true.
        if (receiverType == ReceiverType.SpecificReceiver && receivers != null)
        {
            return receivers.Contains(youtuber);
        }

        // RoommatesOnly allows only the saved home companion.
        if (receiverType == ReceiverType.RoommatesOnly && youtuber != ManagerSingleton<DataManager>.get.saveGame.home_companion)
        {
            return false;
        }

        return true;
    }

    public static bool CanDeleteIt(ReceiverType receiverType) => receiverType == ReceiverType.AllReceivers;
}
