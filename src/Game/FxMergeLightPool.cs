/*
 * Keeps a stack of reusable merge-light effects. The constructor pre-builds initNumber of them and
 * parks them inactive. Get pops one, or builds a new one when the stack is empty. Every built
 * effect gets a GPoolObject whose release callback deactivates it and pushes it back.
 * BallMergeEvent records a collision between two balls so the merge can be checked again later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 合成光效对象池。
    /// 初始化预加载 initNumber 个，池空时按需创建。
    /// 释放通过 GPoolObject.Attach 挂载到光效 GameObject。
    /// </summary>
    internal class FxMergeLightPool
    {
        /// <summary>
        /// Static, so one counter is shared by every pool and the names stay distinct across pools;
        /// for example, the third effect built anywhere is named fx_merge_light_3.
        /// </summary>
        private static long _buildCount = 0;
        private Stack<FxMergeLight> _objects;
        private Transform _container;

        public FxMergeLightPool(Transform container, int initNumber = 4, int maxNumber = 0)
        {
            _container = container;
            _objects = new Stack<FxMergeLight>(10);
            if (initNumber > 0)
            {
                for (var i = 0; i < initNumber; i++)
                {
                    var effect = Create();
                    if (effect != null)
                    {
                        effect.Active = false;
                        _objects.Push(effect);
                    }
                }
            }
        }

        /// <summary>
        /// A popped effect still has Active false from init or release, and Get does not change
        /// that, so the caller has to switch it on.
        /// </summary>
        public FxMergeLight Get()
        {
            if (_objects.Count > 0)
            {
                return _objects.Pop();
            }
            return Create();
        }

        private FxMergeLight Create()
        {
            _buildCount++;
            var go = ResMan.Clone(G.Address.FxMergeLight, _container);
            var effect = new FxMergeLight();
            effect.BindView(go);
            effect.Name = $"fx_merge_light_{_buildCount}";
            // When GPoolObject.Release is called with this effect as target, OnReleased puts it
            // back on this pool's stack.
            GPoolObject.Attach(effect.GameObject, OnReleased);
            return effect;
        }

        private void OnReleased(object target)
        {
            // A target that is not an FxMergeLight is ignored and never enters the stack.
            var effect = target as FxMergeLight;
            if (effect != null)
            {
                effect.Active = false;
                _objects.Push(effect);
            }
        }
    }

    /// <summary>
    /// 球与球碰撞的合成事件。
    /// host 与 other 为碰撞双方，value 为入队时 host 的数值。
    /// </summary>
    internal class BallMergeEvent
    {
        public GameBallBase host;
        public GameBallBase other;
        public Collision2D collision;
        public int value;

        public BallMergeEvent(GameBallBase main, GameBallBase sub, Collision2D col)
        {
            host = main;
            other = sub;
            // main.Value is read here, so main must not be null or the constructor throws.
            value = main.Value;
            collision = col;
        }

        /// <summary>合成后置校验：双方 Value 仍相等且均未被标记销毁。</summary>
        public bool CanMerge()
        {
            if (host == null || host.Value != value || host.WillDisposed)
            {
                return false;
            }
            if (other == null || other.Value != value || other.WillDisposed)
            {
                return false;
            }
            return true;
        }
    }
}
