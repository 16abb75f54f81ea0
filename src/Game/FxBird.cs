using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class FxBird : ViewBase
    {
        protected UIButton btnBird;
        protected RectTransform path;
        protected GameObject bird;

        Vector3[] _pathList;
        float _cooldownTime = 20;
        float _moveTime = 25;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            btnBird = this.FindUI<UIButton>("btn_bird");
            path = this.FindUI<RectTransform>("path");
            bird = this.FindObj<GameObject>("bird");
        }

        public override void Init()
        {
            // GetComponentsInChildren includes the path root itself at index 0, which is skipped;
            // the remaining children become waypoints in hierarchy order.
            Transform[] pathArray = path.gameObject.GetComponentsInChildren<Transform>();
            _pathList = new Vector3[pathArray.Length - 1];
            for (int i = 1; i < pathArray.Length; i++)
            {
                _pathList[i - 1] = pathArray[i].position;
            }
            bird.SetActive(false);
            btnBird.onClick.AddListener(OnClicked);
        }

        public void Show()
        {
            // The coroutine runs on GameController, so it keeps going when this view is disabled.
            GameController.Instance.StartCoroutine(OnCrabMoving());
        }

        public void Hide(bool showAgain = false)
        {
            bird.gameObject.SetActive(false);
            if (showAgain) Show();
        } 
        
        IEnumerator OnCrabMoving()
        {
            yield return new WaitForSeconds(_cooldownTime);
            // A bird already flying means another loop owns it, so this one stops; so does a
            // level that is not being played (Show starts it again after the transition).
            if (bird.activeSelf || !GameController.Instance.IsPlayingState) yield break;
            bird.gameObject.SetActive(true);
            bird.transform.position = _pathList[0];
            for (int i = 1; i < _pathList.Length; i++)
            {
                if (!bird.activeSelf)
                    break;
                // The total _moveTime is split evenly over the segments; 6 waypoints make 5
                // segments of 25/5 = 5 s each.
                bird.transform.DOMove(_pathList[i], _moveTime / (_pathList.Length - 1)).SetEase(Ease.Linear);
                yield return new WaitForSeconds(_moveTime / (_pathList.Length - 1));
            }

            // Reaching the end unclicked hides the bird and schedules the next flight after
            // another cooldown.
            if (bird.activeSelf)
            {
                Hide(true);
            }
        }

        private void OnClicked()
        {
            RedPacket.OnBridReceive(()=>
            {
                Hide(true);
            });
        }
    }
}
