/*
 * Returns the localized text of the text key for every port. The serialized _text field is never
 * read.
 */
using UnityEngine;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Locale Text")]
	public class DialogueLocaleText : DialogueNode
	{
		[SerializeField]
		private string _text;
		
		public LocaleKey text;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			return text.locale;
		}
	}
}
