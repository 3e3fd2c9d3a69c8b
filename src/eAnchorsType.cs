// Position anchors the code looks up by name (the anchor's game object is named after the member).
public enum eAnchorsType
{
    WorkbenchPC
}
