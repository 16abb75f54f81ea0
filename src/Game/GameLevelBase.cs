/*
 * Wraps a level prefab's view. OnCreateOver looks up the named child nodes, then Init records the
 * drop anchor's local position as EnterPos. InitWithData stores the level id and names the view
 * after it. Callers move the ground through GroundPos and toggle the warning line.
 */
using UnityEngine;

namespace Game
{
    public class GameLevelBase : ViewBase
    {
        protected RectTransform wallGround;
        protected RectTransform anchorDrop;
        protected RectTransform deadNode;
        protected RectTransform warningNode; 
        protected RectTransform warningLine; 
        
        private Vector2 _enterPos;
        private Vector2 _warningPos;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            wallGround = FindUI<RectTransform>("wall_ground");
            anchorDrop = FindUI<RectTransform>("anchor_drop");
            deadNode = FindUI<RectTransform>("dead_node");
            warningNode = FindUI<RectTransform>("warning_node");
            warningLine = FindUI<RectTransform>("warning_line");
        }

        public Vector2 EnterPos
        {
            get { return _enterPos; }
        }

        public Vector2 GroundPos
        {
            get { return wallGround.anchoredPosition; }
            set { wallGround.anchoredPosition = value; }
        }

        public RectTransform GroundNode
        {
            get { return wallGround; }
        }

        public RectTransform WarningNode
        {
            get { return warningNode; }
        }
        
        public RectTransform DeadNode
        {
            get { return deadNode; }
        }

        private int _id;
        public int ID
        {
            get { return _id; }
        }

        public override void Init()
        {
            base.Init();
            // Init must run after OnCreateOver has bound anchorDrop. EnterPos is a copied snapshot
            // that stays zero until then, and later moves of anchor_drop do not change it.
            _enterPos = new Vector2(anchorDrop.localPosition.x, anchorDrop.localPosition.y);
        }

        public virtual void InitWithData(int id)
        {
            _id = id;
            // For example, id 3 gives the view name level_3.
            Name = string.Format("level_{0}", _id);
        }
        
        public void ShowWarning()
        {
            // Only warning_line is toggled; warning_node is exposed through WarningNode but is not
            // shown or hidden here.
            warningLine.gameObject.SetActive(true);
        }
        
        public void HideWarning()
        {
            warningLine.gameObject.SetActive(false);
        }
    }
}
