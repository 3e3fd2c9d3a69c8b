/*
 * Base asset for an unlockable tree, holding its title, description and root nodes. Init gives
 * each root this tree, no parent, reachable set to true and UpdateNodes as the purchase callback.
 * A purchase therefore re-initialises the whole tree and then broadcasts onNodesChange, unless a
 * subclass has set lockEventNodesChanged.
 */
using UnityEngine;

namespace UnlockableTrees
{
    public abstract class TreeData : ScriptableObject
    {

        [SerializeField] LocaleKey title;
        [SerializeField] LocaleKey description;
        [SerializeField] GameEvent onNodesChange;
        [SerializeField] protected NodeData[] rootNodes;

        public LocaleKey Title
        {
            get
            {
                return title;
            }
        }
        public LocaleKey Description
        {
            get
            {
                return description;
            }
        }
        public NodeData FirstRootNode()
        {
            return (rootNodes != null && rootNodes.Length > 0) ? rootNodes[0] : null;
        }



        public virtual void Init() {
            InitNodes();
        }

        void InitNodes()
        {
            for (int i = 0; i < rootNodes.Length; i++)
            {
                rootNodes[i].Init(this, null, true, this.UpdateNodes);
            }
        }

        /// <summary>
        /// Subclasses set this around batch operations so that each UpdateNodes call skips the
        /// broadcast.
        /// </summary>
        protected bool lockEventNodesChanged = false;
        protected void UpdateNodes()
        {
            InitNodes();
            if (!lockEventNodesChanged)
            {
                onNodesChange.Broadcast();
            }
        }
    }
}
