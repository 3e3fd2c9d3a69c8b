/*
 * Shows how many medallion parts the player holds, as a sprite and an "n/total" label, reading a
 * saved variable named after globalMedallion; Start runs it once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UIProfileMedallion : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI medallionPartsText;
		[SerializeField] private Image _medallionImage;
		[SerializeField] private Sprite[] _medallionSpritesList;
		[SerializeField] private GlobalVars globalMedallion;
		public int medallionParts = 5;
		

		private void Start()
		{
			Init();
		}

		public void Init()
		{
			var medallionCount = ManagerSingleton<DataManager>.instance.db.Variable.GetVariable(globalMedallion.ToString(), 0);
			if (medallionCount > 0)
			{
				gameObject.SetActive(true);
				// A count of n picks sprite n-1, so one part shows the first sprite.
				_medallionImage.sprite = _medallionSpritesList[medallionCount-1];
			}
			else
			{
				gameObject.SetActive(false);
			}

			// The label is set even when the object is hidden; three parts of five gives "3/5".
			var medallionStr = medallionCount + "/" + medallionParts;
			medallionPartsText.text = LocaleManager.getLiteral("_ui_profile_medal_parts", medallionStr);
		}
        
	}
}
