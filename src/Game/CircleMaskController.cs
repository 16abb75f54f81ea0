/*
 * Plays a shrinking circular cutout on a panel through a material built from the
 * "Unlit/image_circle" shader. The public PlayAnimation stores the panel, target and end radius
 * and builds the material on its first call only. The private overload then sets the shader's
 * _Center to the target's middle in canvas space and starts _Slider at the distance to the
 * farthest canvas corner. It tweens _Slider down to the end radius over _shrinkTime, waits
 * _intervalTime, then hides the panel.
 */
using DG.Tweening;
using SYROTO;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CircleMaskController : GSingleton<CircleMaskController>
    {
        private Image _target;
        private Vector4 _center;
        private float _radius;

        private Material _material;
        /// <summary>
        /// Carried over between calls: the corner search takes the max with it, and after a
        /// finished tween it holds the last end radius.
        /// </summary>
        private float _currentRadius = 0;


        private Vector3[] _corners = new Vector3[4];
        private Canvas _canvas => UIMan.Instance.UICanvas;

        private Image _panel;

        private float _shrinkTime = 0.5f; //缩放时间
        private float _intervalTime = 1;  //暂停时间

        private Vector2 WorldToCanvasPos(Canvas canvas,Vector3 world)
        {
            Vector2 localPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world,canvas.GetComponent<Camera>(), out localPosition);
            return localPosition;
        }

        /// <summary>
        /// 设置一个圆形镂空部分
        /// </summary>
        /// <param name="panel">CircleMaskPanel</param>
        /// <param name="target">目标UI</param>
        /// <param name="radius">收缩半径</param>
        public void PlayAnimation(Image panel,Image target, float radius)
        {
            _panel = panel;
            _target = target;
            _radius = radius;

            //材质为空
            if (_material == null)
            {
                //动态添加材质
                _panel.material = new Material(Shader.Find("Unlit/image_circle"));

                _material = _panel.material;
            }

            PlayAnimation();
        }

        private void PlayAnimation()
        {
            //目标UI四角的世界坐标
            _target.rectTransform.GetWorldCorners(_corners);
            //计算中心坐标
            float centerX = _corners[0].x + (_corners[3].x - _corners[0].x) / 2;
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 0
            // and 3 span the width and 0 and 1 the height: a target from x 100 to 300 has centerX
            // 100 + 200 / 2 = 200.
            float centerY = _corners[0].y + (_corners[1].y - _corners[0].y) / 2;
            Vector3 center = new Vector3(centerX, centerY, 0.0f);

            Vector2 canvasPos = WorldToCanvasPos(_canvas, center);
            _center = new Vector4(canvasPos.x, canvasPos.y, 0.0f, 0.0f);

            _material.SetVector("_Center", _center);

            //获取组件RectTransform
            RectTransform rect = _canvas.transform as RectTransform;
            if (rect != null)
            {
                //获取世界坐标
                rect.GetWorldCorners(_corners);

                // The largest corner distance is a radius that uncovers the whole canvas; for a
                // centre in the middle of a 1080 by 1920 canvas it is about 1101.
                foreach (var corner in _corners)
                {
                    //自动获取最大半径
                    _currentRadius = Mathf.Max(Vector3.Distance(WorldToCanvasPos(_canvas, corner),canvasPos), _currentRadius);
                }
            }

            //启动面板
            _panel.gameObject.SetActive(true);

             _material.SetFloat("_Slider", _currentRadius);

            // Each tween step writes the new radius into _Slider; the panel is hidden only after
            // the pause ends.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(DOTween.To(
                    () => _currentRadius,
                    x => _currentRadius = x,
                    _radius,
                    _shrinkTime)
                .OnUpdate(() => { _material.SetFloat("_Slider", _currentRadius); }));

            //ui停顿时间
            sequence.AppendInterval(_intervalTime);
            sequence.AppendCallback(() => { _panel.gameObject.SetActive(false); });
        }
    }
}
