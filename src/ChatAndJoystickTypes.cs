/*
 * Defines joystick modes, chat log tones, and a chat comment holding its tone, donation, result,
 * duration and time left to answer.
 */
using UnityEngine;

    public enum JoystickType
    {
        None,
        Rotation,
        Translation,
    }

    public enum ChatLogType
    {
        Good,
        Bad,
        Neutral
    };

    public struct ChatComment
    {
        public ChatLogType type;
        public int donation;
        public int result;
        public float commentDuration;
        public float timeLeftToAnswer;
    }
