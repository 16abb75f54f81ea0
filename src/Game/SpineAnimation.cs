/*
 * Plays the configured Spine animations in list order, starting in Start and moving to the next
 * entry each time the current one reports it has finished.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Game
{
    public class SpineAnimation : MonoBehaviour
    {
        public List<SpineProcessConfig> Process = new List<SpineProcessConfig>();
        private SkeletonGraphic _spine;

        private int _index = -1;
        
        public void Start()
        {
            _spine = GetComponent<SkeletonGraphic>();
            OnSpineFinish();
        }

        private void OnSpineFinish()
        {
            // With an empty list, _index -1 already equals Count - 1, so nothing plays; once the
            // last entry has played, this stops.
            if (_index >= Process.Count - 1)
            {
                return;
            }
            _index++;
            SpineAnimationUtil.PlayAnim(_spine, Process[_index].name, OnSpineFinish, Process[_index].isLoop, 0);
        }
    }

    [Serializable]
    public class SpineProcessConfig
    {
        public string name;
        public bool isLoop;
    }
}
