/*
 * Plays a coloured flash when balls merge and then returns it to its pool. InitWithData sizes the
 * two glows and the ring from the ball radius. It tints them and the particles with the ball
 * colour at half alpha and widens the particle shape with the ball id. Show scales and fades them,
 * then releases the view 1.6 s later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FxMergeLight : ViewBase
    {
        protected Image fxLight1;
        protected Image fxLight2;
        protected Image fxRing;
        protected ParticleSystem fxSpot;
        
        BallConfig _config;
        GPoolObject _po;
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            fxLight1 = this.FindUI<Image>("fx_light_1");
            fxLight2 = this.FindUI<Image>("fx_light_2");
            fxRing = this.FindUI<Image>("fx_ring");
            fxSpot = this.FindUI<ParticleSystem>("fx_spot");
        }

        public override void Init()
        {
            base.Init();
        }

        public void InitWithData(BallConfig config)
        {
            _config = config;
            // Sizes follow the diameter: a radius of 10 gives 20, so light 1 is 32 wide and light
            // 2 and the ring are 38.4.
            float size = _config.radius * 2;
            fxLight1.transform.localScale = Vector3.one;
            fxRing.transform.localScale = Vector3.one;
            fxLight1.rectTransform.sizeDelta = Vector2.one * (size * 1.6f);
            fxLight2.rectTransform.sizeDelta = Vector2.one * (size * 1.92f);
            fxRing.rectTransform.sizeDelta = Vector2.one * (size * 1.92f);

            Color col = _config.color;
            // Assigning these colours also restores the alpha that the previous Show faded to 0.
            col.a = 0.5f;
            fxLight1.color = col;
            fxLight2.color = col;
            fxRing.color = col;

            ParticleSystem.MainModule main = fxSpot.main;
            main.startColor = col;

            ParticleSystem.ShapeModule shap = fxSpot.shape;
            // A ball id of 5 gives a radius of 1 + 0.5 = 1.5.
            shap.radius = 1 + 1 * (_config.id * 0.1f);

        }

        public void Show()
        {
            Active = true;
            float fadeTime = 0.5f;
            float scaleTime = 0.5f;
            float delayTime = 0.1f;
            Delay(delayTime, () =>
            {
                fxRing.transform.localScale = Vector3.zero;
                fxRing.transform.DOScale(2f, scaleTime);
                // The ring grows from 0 to 2 over 0.5 s and starts fading at 0.25 s. Light 1
                // shrinks from 2 to 1 over 1 s, and both lights fade during its second half.
                fxRing.DOFade(0, scaleTime).SetDelay(fadeTime * 0.5f);
            
                fxLight1.transform.localScale = Vector3.one * 2;
                fxLight1.transform.DOScale(1, fadeTime + scaleTime);
                fxLight1.DOFade(0, fadeTime).SetDelay(scaleTime);
            
                fxLight2.DOFade(0, fadeTime).SetDelay(scaleTime);

                Delay(1.5f, () =>
                {
                    Release();
                });
            });
        }

        public void Release()
        {
            // The pool component is looked up once and cached; without one, the flash is left as
            // it is.
            if (_po == null) _po = this.GetComponent<GPoolObject>();
            if (_po != null) _po.Release(this);
        }
    }
}
