/*
 * Serializable locale keys for a dialogue's title and text, and its optional positive and negative
 * responses.
 */
using DB;
using System;

namespace MelroTia.UI
{
	[Serializable]
	public class UISelectHomeDialogue
	{
		public LocaleKey title;
		public LocaleKey text;

		public bool hasResponse;
		public LocaleKey positiveResponse;
		public LocaleKey negativeResponse;
	}
}
