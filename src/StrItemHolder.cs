/*
 * Serializable pair of an item code, kept as a string, and an amount. Integer codes are converted
 * with ToString.
 */
using System;


    [Serializable]
    public class StrItemHolder
    {
        public string itemCod;
        public int itemAmount;

        public StrItemHolder() { }

        public StrItemHolder(string itemCode, int amount)
        {
            itemCod = itemCode;
            itemAmount = amount;
        }

        /// <summary>
        /// Code 42 becomes "42", with an amount of 1.
        /// </summary>
        public StrItemHolder(int itemCode)
        {
            itemCod = itemCode.ToString();
            itemAmount = 1;
        }

        public StrItemHolder(int itemCode, int amount)
        {
            itemCod = itemCode.ToString();
            itemAmount = amount;
        }

        /// <summary>
        /// Strings are immutable, so changing a field on either holder leaves the other holder
        /// unchanged.
        /// </summary>
        public StrItemHolder Clone()
        {
            return new StrItemHolder(itemCod, itemAmount);
        }
    }
