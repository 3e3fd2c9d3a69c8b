#region Used Directives
using UnityEngine;
#endregion


public class HideMeshOnPlay : ExposableMonobehaviour
{
  [HideInInspector]
  [SerializeField]
  private bool _visibleInRuntime;
  [ExposeProperty]
  public bool ActivatedInRuntime { get { return _visibleInRuntime; } set { _visibleInRuntime = value; } }


  void Awake()
  {
    this.GetComponent<MeshRenderer>().enabled = false;
  }
}
