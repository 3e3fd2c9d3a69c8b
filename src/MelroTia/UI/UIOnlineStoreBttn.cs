/*
 * A button for one store catalogue. Init resolves the catalogue and draws its title and images,
 * and OnClick hands the catalogue to the online store game state and switches to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace MelroTia.UI
{
    public class UIOnlineStoreBttn : MonoBehaviour
    {
        StoreCatalogue catalogue;

        [SerializeField] Image storeIcon;
        [SerializeField] TextMeshProUGUI title;
        [SerializeField] Image productIcon;
        [SerializeField] Image backgroundColor;
        [SerializeField] Image backgroundImage;

        public void Init(StoreCatalogue catalogueSets)
        {
            // The catalogue is resolved through the data manager's GetInstance, and that result is
            // what gets stored and later passed on.
            catalogue = DataManager.instance.storeCatalogues.GetInstance(catalogueSets);
            title.text = catalogue.title.locale;
            storeIcon.sprite = catalogue.amazonSquareIcon;
            // Product icon, background colour and background image are optional; each one is
            // applied only when it is assigned in the inspector.
            if (productIcon)
            {
                productIcon.sprite = catalogue.productIcon;
            }
            if (backgroundColor)
            {
                backgroundColor.color = catalogue.backgroundColor;
            }
            if (backgroundImage)
            {
                backgroundImage.sprite = catalogue.backgroundImage;
            }
        }

        public void OnClick()
        {
            // The catalogue is written into the target state's UIStoreData before ChangeGameState,
            // so the store screen has it on entry. The casts assume that state is a
            // GameStateUIGeneric carrying UIStoreData.
            UIStoreData populateVariables = (UIStoreData)((GameStateUIGeneric)GameStateManager.instance.GetGameState("GameStateUIOnlineStore")).Data;
            populateVariables.Catalogue = catalogue;

            GameStateManager.instance.ChangeGameState("GameStateUIOnlineStore");
        }
    }
}
