// Stand-in for the Unity UI Extensions package: HorizontalScrollSnap, a paged horizontal scroller.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        // The pages are the children of the scroll rect's content (or of this object without one).
        Transform Container => GetComponent<ScrollRect>() is ScrollRect s && s.content != null ? s.content : transform;
        public GameObject[] ChildObjects;
        public int CurrentPage { get; private set; }

        void Awake()
        {
            var pages = new List<GameObject>();
            foreach (Transform child in Container) pages.Add(child.gameObject);
            ChildObjects = pages.ToArray();
        }

        public GameObject CurrentPageObject() => ChildObjects[CurrentPage];
        public void NextScreen() { if (CurrentPage < ChildObjects.Length - 1) CurrentPage++; }
        public void PreviousScreen() { if (CurrentPage > 0) CurrentPage--; }

        public void AddChild(GameObject go)
        {
            if (go == null) return;
            go.transform.SetParent(Container, false);
            var pages = new List<GameObject>(ChildObjects ?? new GameObject[0]) { go };
            ChildObjects = pages.ToArray();
        }

        public void RemoveAllChildren(out GameObject[] childrenRemoved)
        {
            childrenRemoved = ChildObjects ?? new GameObject[0];
            foreach (GameObject go in childrenRemoved) go.transform.SetParent(null);
            ChildObjects = new GameObject[0];
            CurrentPage = 0;
        }
    }
}
