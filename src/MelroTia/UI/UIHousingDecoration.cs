namespace MelroTia.UI
{
    // The furniture catalogue of the house editor; it follows which item button holds the focus
    // (a button lets go of it while its item is still loading).
    public class UIHousingDecoration : UIScreen
    {
        public string SelectedId { get; private set; }

        public void ButtonSelected(string id, bool selected)
        {
            if (selected)
            {
                SelectedId = id;
            }
            else if (SelectedId == id)
            {
                SelectedId = null;
            }
        }
    }
}
