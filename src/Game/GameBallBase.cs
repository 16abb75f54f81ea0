/*
 * Runs one pooled ball in a UI-space 2D physics game. Init caches the ball's Rigidbody2D, collider
 * and trail, and routes CollisionListener callbacks into OnCollision and OnTrigger. InitWithData
 * then sets the ball's level from a BallConfig and resizes the sprite, trail and collider to
 * match. Ball-to-ball contacts go to the GameController. Upgrade re-levels a ball in place with
 * animation, while MergeToPos slides it to a point and then collects it. Falling below -3000,
 * entering a wall_bound trigger or finishing MergeToPos all end in OnRestore, and Restored resets
 * the ball to a hidden, physics-off state.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GameBallBase : ViewBase
    {
        protected Image image;
        protected Image number;
        protected Image mask;
        protected TrailRenderer ballTrail;
        protected Material matUiGray;
        protected Rigidbody2D _rigidbody2D;
        protected CircleCollider2D _collider2D;
        private CollisionListener _collisionListener;
        protected BallConfig _config;
        /// <summary>
        /// Seconds spent resting on the ground; ball contacts and leaving the ground reset it.
        /// </summary>
        private float _onGoundTime;
        /// <summary>
        /// Per-axis factors that turn the ball's local position into an offset for the number
        /// sprite.
        /// </summary>
        private Vector2 _lookatOffset;
        private bool _updateNumber;
        private bool _dropProtected;
        private float _dropTime;
        private bool _willDisposed;
        private TrailRenderer _trailRenderer;
        /// <summary>
        /// The image's own material, captured in Init so Restored can undo SetBallGray.
        /// </summary>
        private Material _imgMaterial;
        protected Vector3 _lastPos;

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            image = FindUI<Image>("image");
            number = FindUI<Image>("number");
            mask = FindUI<Image>("mask");
            ballTrail = FindUI<TrailRenderer>("ball_trail");
            matUiGray = FindObj<Material>("mat_ui_gray");
        }

        public BallConfig Config => _config;

        /// <summary>
        /// Is -1 before any config is assigned.
        /// </summary>
        public int Value => _config?.value ?? -1;

        public float Radius => _config?.radius ?? 0;

        public float Top => AnchoredPos.y + Radius;

        public float Height => LocalPosition.y + Radius;

        public GameController Controller { get; set; }

        public int UID { get; set; }

        public bool WillDisposed => _willDisposed;

        public bool DropProtected
        {
            get => _dropProtected;
            set => _dropProtected = value;
        }

        public Image BallImage => image;

        public override void Init()
        {
            base.Init();
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _collider2D = GetComponent<CircleCollider2D>();
            _collisionListener = AddComponent<CollisionListener>();
            _trailRenderer = GetComponent<TrailRenderer>();
            _collisionListener.OnCollison = OnCollision;
            _collisionListener.OnTrigger = OnTrigger;
            // Requires OnCreateOver to have found image already.
            _imgMaterial = image.material;
        }

        public void InitWithData(BallConfig config, int uid, bool smooth = false)
        {
            _willDisposed = false;
            _config = config;
            _dropTime = 0;
            _onGoundTime = 0;
            _trailRenderer.enabled = true;
            _rigidbody2D.gravityScale = 8f;
            UID = uid;
            // OnCollision spots other balls by the substring "ball_" in their name, so this naming
            // is what makes ball contacts count.
            Name = $"ball_{uid}";
            UpdateSkin(smooth);
        }

        private void UpdateSkin(bool smooth = false)
        {
            // Stops scale tweens still running on the image, such as those from Upgrade, before
            // resizing it.
            image.transform.DOKill();
            var spr = Controller.GetBallSprite(_config.value);
            if (spr != null)
            {
                image.sprite = spr;
            }

            spr = Controller.GetNumberSprite(_config.value);
            if (spr != null)
            {
                number.sprite = spr;
            }

            var diameter = _config.radius * 2;
            image.transform.localScale = Vector3.one;
            image.rectTransform.sizeDelta = Vector2.one * diameter;
            // The mask is 90% of the ball's diameter, e.g. radius 50 gives an image of 100 and a
            // mask of 90.
            mask.rectTransform.sizeDelta = Vector2.one * (diameter * 0.9f);
            _rigidbody2D.mass = 1;
            number.SetNativeSize();
            number.rectTransform.sizeDelta = number.rectTransform.sizeDelta * 1.6f;
            number.transform.localPosition = Vector2.zero;
            _updateNumber = false;
            // With radius 60 on a 1080-wide screen, x is 30/1080 ≈ 0.028, so a ball at local x 540
            // shifts its number by about 15.
            _lookatOffset.x = _config.radius * 0.5f / Screen.width;
            _lookatOffset.y = _config.radius * 0.5f / Screen.height;
            // Screen.height / Screen.width is integer division, e.g. 1920/1080 gives 1, so the
            // width is radius/6 (10 for radius 60).
            ballTrail.startWidth = _config.radius / (5 + Screen.height / Screen.width);
            ballTrail.endWidth = _config.radius / (5 + Screen.height / Screen.width);
            ballTrail.startColor = _config.color;
            ballTrail.endColor = _config.color;
            if (smooth)
            {
                // On upgrade the collider grows over 0.2 s instead of at once; in both branches it
                // ends at 96% of the visual radius.
                DOTween.To(() => _collider2D.radius,
                    value => _collider2D.radius = value, _config.radius * 0.96f, 0.2f);
            }
            else
            {
                _collider2D.radius = _config.radius * 0.96f;
            }
        }

        public virtual void Update()
        {
            // A ball marked by MergeToPos skips all per-frame work while it slides away.
            if (_willDisposed)
                return;

            if (_updateNumber)
            {
                UpdateNumberPos();
            }

            // 超出屏幕去掉
            CheckOutOfWorld();
        }

        private void UpdateNumberPos()
        {
            var x = Transform.localPosition.x * _lookatOffset.x;
            var y = Transform.localPosition.y * _lookatOffset.y;
            number.transform.localPosition = new Vector3(x, y, 0);
        }

        private void CheckOutOfWorld()
        {
            // Collects balls that have fallen far below the play area.
            if (LocalPosition.y < -3000f)
            {
                PhysicsEnabled = false;
                Active = false;
                OnRestore();
            }
        }

        private bool _physicsEnabled;

        public bool PhysicsEnabled
        {
            get => _physicsEnabled;
            set
            {
                // Velocity is cleared and the body put to sleep only on a true-to-false change, so
                // a ball that is re-enabled does not keep its old speed.
                if (_physicsEnabled && !value)
                {
                    _rigidbody2D.velocity = Vector2.zero;
                    _rigidbody2D.Sleep();
                }

                _physicsEnabled = value;
                // Kinematic while disabled, so gravity and contacts no longer move it.
                _rigidbody2D.isKinematic = !_physicsEnabled;
                _collider2D.enabled = _physicsEnabled;
            }
        }

        private void OnCollision(int mode, Collision2D target)
        {
            var anotherBall = target.gameObject.name.Contains("ball_");
            var onGround = target.gameObject.name.Contains("wall_ground");
            switch (mode)
            {
                case CollisionMode.Enter:
                    if (anotherBall)
                    {
                        _onGoundTime = 0;
                        Controller.OnBallsHit(this, target);
                        // Once the ball touches another ball, its trail stays off until the next
                        // InitWithData.
                        _trailRenderer.enabled = false;
                    }

                    return;

                case CollisionMode.Exit:
                    if (onGround)
                    {
                        _onGoundTime = 0;
                    }

                    return;

                case CollisionMode.Stay:
                    if (anotherBall)
                    {
                        // Touching balls are reported again on every stay callback, this time with
                        // false as the third argument.
                        Controller.OnBallsHit(this, target, false);
                    }

                    if (onGround)
                    {
                        // Resting on the ground accumulates deltaTime; after about 1 s the
                        // velocity is zeroed on each stay callback, which stops slow creeping.
                        if (_onGoundTime < 1)
                        {
                            _onGoundTime += Time.deltaTime;
                        }
                        else
                        {
                            _rigidbody2D.velocity = Vector2.zero;
                        }
                    }

                    return;
            }
        }

        private void OnTrigger(int mode, Collider2D other)
        {
            switch (mode)
            {
                case CollisionMode.Enter:
                    if (other.gameObject.name.Contains("wall_bound"))
                    {
                        // Leaving through a bound trigger sends the ball back to the controller.
                        OnRestore();
                    }

                    return;

                case CollisionMode.Exit:
                case CollisionMode.Stay:
                    return;
            }
        }

        public void AddImpactForce(Vector2 force)
        {
            _rigidbody2D.AddForce(force, ForceMode2D.Impulse);
        }

        public void StartDrop()
        {
            PhysicsEnabled = true;
            // Release marks the ball as drop-protected; only the DropProtected setter clears the
            // flag again.
            _dropProtected = true;
        }

        public void SetTop()
        {
            // An index of childCount puts the ball last among its siblings, so it draws above the
            // other UI balls.
            Transform.SetSiblingIndex(Transform.parent.childCount);
        }

        public void Enter(Vector2 startPos, Action callback)
        {
            PhysicsEnabled = false;
            Active = true;
            // The move waits 0.5 s and then lasts 0.5 s, so the callback at 1 s fires as the ball
            // arrives.
            Transform.DOLocalMove(startPos, 0.5f).SetDelay(0.5f);
            Delay(1f, callback);
        }

        public void MergeToPos(Vector3 pos)
        {
            SetTop();
            var time = 0.1f;
            // Stops Update work, and the ball is collected when the 0.1 s move ends.
            _willDisposed = true;
            PhysicsEnabled = false;
            Transform.DOLocalMove(pos, time);
            Delay(time, OnRestore);
        }

        /// <summary>
        /// A default ContactPoint2D has no collider, which makes NumberRolling use its fallback
        /// position.
        /// </summary>
        public float Upgrade(BallConfig config, int uid, ContactPoint2D contact = new ContactPoint2D())
        {
            SetTop();
            var bubbleDelay = 0.1f;
            var shrinkTime = 0.1f;
            var growTime = 0.2f;
            // The old image shrinks to zero over shrinkTime. At shrinkTime the ball is re-initialised at the
            // new level with a smooth collider change and scaled back up.
            image.transform.DOScale(0, shrinkTime);
            Delay(bubbleDelay, () => { Controller.ShowTXBubble(Transform.localPosition); });
            Delay(shrinkTime, () =>
            {
                InitWithData(config, uid, true);
                NumberRolling(contact);
                image.transform.DOScale(1.2f, growTime).OnComplete(() => { image.transform.DOScale(1, growTime); });
                image.transform.DOLocalJump(image.transform.localPosition, 60, 1, 0.2f).SetDelay(0.1f)
                    .OnComplete(() => { image.transform.localPosition = Vector3.zero; });
            });
            // Returns 0.3 s, which covers the shrink and the first grow to 1.2; scaling back to 1
            // takes another 0.2 s.
            return shrinkTime + growTime;
        }

        private void NumberRolling(ContactPoint2D contact)
        {
            _updateNumber = false;
            // Pushes the number out along the contact normal to the ball's rim.
            var pos = contact.normal * _config.radius;
            if (contact.collider == null || contact.collider.gameObject == null)
            {
                // Without a real contact, the number starts to the left of the ball, half its
                // width beyond the radius.
                pos = new Vector2(-number.rectTransform.sizeDelta.x * 0.5f - _config.radius, 0);
            }

            var orPos = number.transform.localPosition;
            var sequence = DOTween.Sequence();
            // Out for 0.1 s, then twice across to the opposite side for 0.15 s each, snapping back
            // to pos after each, then home for 0.1 s: 0.5 s in all.
            sequence.Append(number.transform.DOLocalMove(pos, 0.1f))
                .Append(number.transform.DOLocalMove(-pos, 0.15f)
                .OnComplete(() => { number.transform.localPosition = pos; }))
                .Append(number.transform.DOLocalMove(-pos, 0.15f)
                    .OnComplete(() => { number.transform.localPosition = pos; }))
                .Append(number.transform.DOLocalMove(orPos, 0.1f));
            sequence.Play();
        }

        public void OnRestore()
        {
            // The controller decides what happens next; this method itself resets nothing.
            Controller.CollectBall(this);
        }

        public void Restored()
        {
            Transform.DOKill();
            PhysicsEnabled = false;
            Active = false;
            // Parks the ball at y -2400, above the -3000 cut-off in CheckOutOfWorld.
            LocalPosition = new Vector2(0, -2400);
            image.transform.localScale = Vector3.one;
            image.material = _imgMaterial;
        }

        public void SetBallGray()
        {
            image.material = matUiGray;
        }
    }
}
