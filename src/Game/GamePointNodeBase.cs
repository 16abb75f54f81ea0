/*
 * Drives the aiming pointer and its dotted guide line. MovePoint shows the root and slides the
 * pointer sideways, and StopMovePoint hides it again. SetAnchorDrop sets the pointer's height and
 * builds a column of dots below the template dot. Each dot subscribes to SetPointerBallHeight, so
 * SetPointerHeight broadcasts one y value and each dot shows itself only while its own world y is
 * above that value.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GamePointNodeBase : ViewBase
    {
        protected RectTransform pointer;
        protected Image pointerBall;
        protected RectTransform pointerCenter;
        protected RectTransform pointerLeft;
        protected RectTransform pointerRight;
        protected RectTransform root;
        protected RectTransform dots;
        protected GameObject dot;
        private float _dotInterval = 60f;//dot间隔
        private Tweener tweener;
        private float _radius;

        public Action<float> SetPointerBallHeight;
        private float _dotHeight;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            pointer = FindUI<RectTransform>("pointer");
            pointerBall = FindUI<Image>("pointer_ball");
            pointerCenter = FindUI<RectTransform>("pointer_center");
            pointerLeft = FindUI<RectTransform>("pointer_left");
            pointerRight = FindUI<RectTransform>("pointer_right");
            root = FindUI<RectTransform>("root");
            dots = FindUI<RectTransform>("dots");
            dot = FindObj<GameObject>("dot");
        }
        
        public RectTransform PointerCenter
        {
            get { return pointerCenter; }
        }

        public RectTransform PointerLeft
        {
            get { return pointerLeft; }
        }

        public RectTransform PointerRight
        {
            get { return pointerRight; }
        }

        public RectTransform Poiner
        {
            get { return pointer; }
        }

        public override void Init()
        {
            base.Init();
            // The pointer stays hidden until the first MovePoint call.
            root.gameObject.SetActive(false);
        }

        public void MovePoint(float x)
        {
            if (!root.gameObject.activeSelf)
            {
                root.gameObject.SetActive(true);
            }
            pointer.localPosition = new Vector3(x, pointer.localPosition.y, 0);
        }

        public void StopMovePoint()
        {
            if (root.gameObject.activeSelf)
            {
                root.gameObject.SetActive(false);
            }
        }

        public void SetAnchorDrop(float rectY)
        {
            //根据bottom的位置，设置pointer中心的y
            pointer.localPosition = new Vector2(pointer.localPosition.x, rectY);
            // Each dot's offset is measured from the template dot's own local y, not from zero.
            _dotHeight = dot.transform.localPosition.y;
            // Creates 49 clones, i from 1 to 49. With a template y of 10, the first sits at local
            // y -70 and the last at -2950. Each call adds another 49 dots and another 49
            // subscriptions.
            for (int i = 1; i < 50; i++)
            {
                var dotItem = GameObject.Instantiate(dot, dots);
                dotItem.name = "dot_" + (i * _dotInterval + _dotHeight);
                DotNode node = new DotNode(dotItem.transform, -(i * _dotInterval + _dotHeight));
                SetPointerBallHeight += node.ShowIfAbove;
            }
        }

        public void SetPointerHeight(Vector3 point)
        {
            // Needs SetAnchorDrop to have run first: with no subscribers the delegate is null and
            // invoking it throws. point.y is compared against world-space heights.
            SetPointerBallHeight(point.y);
        }

        private class DotNode
        {
            private Transform _dot;
            private float _height;

            public DotNode(Transform dot, float height)
            {
                _dot = dot;
                _dot.localPosition = new Vector2(0, height);
                // The world y is cached once, right after positioning, so ShowIfAbove compares
                // against where the dot was when it was created.
                _height = _dot.position.y;
            }

            public bool Active
            {
                get
                {
                    return _dot.gameObject.activeSelf;
                }
                set
                {
                    _dot.gameObject.SetActive(value);
                }
            }

            public void ShowIfAbove(float height)
            {
                // Equal heights do not count as above, so in that case the dot is hidden.
                Active = _height > height;
            }
        }
    }
}
