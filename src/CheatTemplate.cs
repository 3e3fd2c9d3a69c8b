/*
 * Serializable cheat setup that pairs a template kind (numeric, relation or table) with the stat
 * it changes and a flag that controls the change button.
 */
using System;
using UnityEngine;

    [Serializable]
    public struct CheatTemplate
    {
        public enum CheatTemplateType
        {
            Numeric,
            Relation,
            Table
        }

        public enum CheatType
        {
            Money,
            Subs,
            Energy,
            TubiTickets,
            TalenPoints
        }
        public CheatTemplateType templateType;
        public CheatType type;
        public bool showChangeButton;
    }
