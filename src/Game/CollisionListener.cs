/*
 * Relays Unity's 2D collision and trigger callbacks for this GameObject to OnCollison and
 * OnTrigger, tagged with one of the K_ constants, and keeps lists of the objects now in contact.
 * An enter event adds the other GameObject to the matching list and an exit removes it, while stay
 * events are only forwarded. The delegates run before the list changes, so a handler of an enter
 * event does not yet find the object in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Game
{
    //碰撞监听器
    public class CollisionListener : MonoBehaviour
    {
        /// <summary>
        /// Event codes passed as the first delegate argument: 1 to 3 for collisions, 4 to 6 for
        /// triggers.
        /// </summary>
        public const int K_ON_COLLISION_ENTER = 1;
        public const int K_ON_COLLISION_EXIT = 2;
        public const int K_ON_COLLISION_STAY = 3;
        public const int K_ON_TRIGGER_ENTER = 4;
        public const int K_ON_TRIGGER_EXIT = 5;
        public const int K_ON_TRIGGER_STAY = 6;

        /// <summary>
        /// 碰撞2D
        /// </summary>
        public Action<int, Collision2D> OnCollison;

        /// <summary>
        /// 触发器2D
        /// </summary>
        public Action<int, Collider2D> OnTrigger;

        List<GameObject> _stayTriggerObjects;
        public List<GameObject> StayTriggerObjects => _stayTriggerObjects;

        List<GameObject> _stayCollisionObjects;
        public List<GameObject> StayCollisionObjects => _stayCollisionObjects;

        Collider2D _collider;
        /// <summary>
        /// Reads and writes the Collider2D found in Awake; with none attached, both accessors
        /// throw.
        /// </summary>
        public bool IsTrigger
        {
            get => _collider.isTrigger;
            set => _collider.isTrigger = value;
        }
        
        void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _stayTriggerObjects = new List<GameObject>(20);
            _stayCollisionObjects = new List<GameObject>(20);
        }
        
        /// <summary>
        /// The Contains check ignores a repeated enter, so each GameObject appears at most once per
        /// list.
        /// </summary>
        private void AddObject(List<GameObject> list, GameObject target)
        {
            if (list == null)
            {
                list = new List<GameObject>(20);
            }

            if (!list.Contains(target))
            {
                list.Add(target);
            }
        }

        private void RemoveObject(List<GameObject> list, GameObject target)
        {
            if (list == null)
            {
                list = new List<GameObject>(20);
            }
            if (list.Contains(target))
            {
                list.Remove(target);
            }
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            OnCollison?.Invoke(K_ON_COLLISION_ENTER, other);

            AddObject(_stayCollisionObjects, other.gameObject);
        }

        private void OnCollisionExit2D(Collision2D other)
        {
            OnCollison?.Invoke(K_ON_COLLISION_EXIT, other);

            RemoveObject(_stayCollisionObjects, other.gameObject);
        }

        private void OnCollisionStay2D(Collision2D other)
        {
            OnCollison?.Invoke(K_ON_COLLISION_STAY, other);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            OnTrigger?.Invoke(K_ON_TRIGGER_ENTER, other);

            AddObject(_stayTriggerObjects, other.gameObject);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            OnTrigger?.Invoke(K_ON_TRIGGER_EXIT, other);

            RemoveObject(_stayTriggerObjects, other.gameObject);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            OnTrigger?.Invoke(K_ON_TRIGGER_STAY, other);
        }
    }
}
