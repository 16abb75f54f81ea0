/*
 * Fills one row of a task list from a TaskItemData: an icon named after the task's ActionType, a
 * description, a progress bar with a count label, and either a button or a received marker.
 * OnCreateOver must run first, because it binds the child widgets by name. InitData can then be
 * called again on the same row, since it clears the button's listeners before adding its own. The
 * isTask flag picks between the per-task count and the running total, for both the wording and the
 * progress. A click hands the row's config to whatever _TaskCallBack holds at that moment.
 */
using System;
using LanvaTec.DataUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// 每日任务item
    /// </summary>
    public class GameTaskItem : ViewBase
    {
        #region UI Variables

        protected Image icon;
        protected TextMeshProUGUI txtDescribe;
        protected Image slider;
        protected TextMeshProUGUI txtSlider;
        protected UIButton btnTask;
        protected TextMeshProUGUI txtTask;
        protected GameObject txtHaveReceive;

        #endregion

        #region Private Variables

        private TaskItemData _taskConfig;
        private int progress;
        /// <summary>
        /// Set by the owner and invoked on button click with the current config; while it is null,
        /// a click does nothing.
        /// </summary>
        public Action<TaskItemData> _TaskCallBack;

        #endregion
        
        #region Unity Methods

        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            icon = FindUI<Image>("icon");
            txtDescribe = FindUI<TextMeshProUGUI>("txt_describe");
            slider = FindUI<Image>("slider");
            txtSlider = FindUI<TextMeshProUGUI>("txt_slider");
            btnTask = FindUI<UIButton>("btn_task");
            txtTask = FindUI<TextMeshProUGUI>("txt_task");
            txtHaveReceive = FindObj<GameObject>("txt_have_receive");
        }

        #endregion

        #region Public Methods
        
        public void InitData(TaskItemData config, bool isTask = true)
        {
            _taskConfig = config;
            // Clearing first keeps one listener per call; without it, each reuse of the row would
            // stack another callback.
            btnTask.onClick.RemoveAllListeners();
            // The sprite name is the enum name of taskTag, looked up in the task atlas;
            // SetNativeSize then sizes the icon to that sprite.
            SpritesUtill.SetSprite(icon, ((ActionType)_taskConfig.taskTag).ToString(), SpritesType.TaskAtlas);
            icon.SetNativeSize();
            //根据状态判断文字描述是否需要改为今日已累计获得
            txtDescribe.text = GetDescribe(isTask);
            // Status 1 counts as received, so the marker shows and the button hides; any other
            // status shows the button instead.
            txtHaveReceive.SetActive(_taskConfig.status == 1);
            btnTask.gameObject.SetActive(_taskConfig.status != 1);
            progress = isTask ? _taskConfig.alreadyNum : _taskConfig.alreadyAllNum;
            txtSlider.text = string.Format("{0}/{1}", progress, _taskConfig.tagNum);
            // The cast to float keeps the fraction, so 3 of 5 gives 0.6; integer division would
            // give 0.
            slider.fillAmount = (float)progress / _taskConfig.tagNum;
            // The label reads 领取 once progress reaches tagNum, as at 5/5, and 前往 before that, as
            // at 3/5.
            txtTask.text = progress >= _taskConfig.tagNum ? "领取" : "前往";
            btnTask.onClick.AddListener(() =>
            {
                _TaskCallBack?.Invoke(_taskConfig);
            });
        }

        private void OnTaskEvent()
        {
           
        }

        /// <summary>
        /// Returns the enum name for the five listed types and an empty string for any other value.
        /// </summary>
        public string GetIconName(ActionType type)
        {
            switch (type)
            {
                case ActionType.UseLottery:
                    return ActionType.UseLottery.ToString();
                case ActionType.MergeBall:
                    return ActionType.MergeBall.ToString();
                case ActionType.GetTimingBonus:
                    return ActionType.GetTimingBonus.ToString();
                case ActionType.UseItem:
                    return ActionType.UseItem.ToString();
                case ActionType.WatchRV:
                    return ActionType.WatchRV.ToString();
                default:
                    break;
            }
            return "";
        }
        
        /// <summary>
        /// The text comes from taskTag. isTask picks the per-task wording, otherwise the cumulative
        /// wording, and tagNum is wrapped in a red TMP color tag. A tag outside the five cases
        /// returns an empty string.
        /// </summary>
        private string GetDescribe(bool isTask)
        {
            string describe = "";

            switch ((ActionType)_taskConfig.taskTag)
            {
                case ActionType.MergeBall:
                    if (isTask)
                    {
                        describe = string.Format("合成<color=red>{0}</color>个2048", _taskConfig.tagNum);
                    }
                    else
                    {
                        describe = string.Format("累计合成<color=red>{0}</color>个2048", _taskConfig.tagNum);
                    }
                    
                    break;
                case ActionType.UseLottery:
                    if (isTask)
                    {
                        describe = string.Format("启动抽奖转盘<color=red>{0}</color>次", _taskConfig.tagNum);
                    }
                    else
                    {
                        describe = string.Format("累计抽取转盘<color=red>{0}</color>次", _taskConfig.tagNum);
                    }
                    
                    break;
                case ActionType.GetTimingBonus:
                    if (isTask)
                    {
                        describe = string.Format("领取漂浮红包<color=red>{0}</color>次", _taskConfig.tagNum);
                    }
                    else
                    {
                        describe = string.Format("累计领取漂浮红包<color=red>{0}</color>次", _taskConfig.tagNum);
                    }
                    
                    break;
                case ActionType.UseItem:
                    if (isTask)
                    {
                        describe = string.Format("使用<color=red>{0}</color>次道具", _taskConfig.tagNum);
                    }
                    else
                    {
                        describe = string.Format("累计使用道具<color=red>{0}</color>次", _taskConfig.tagNum);
                    }
                    
                    break;
                case ActionType.WatchRV:
                    if (isTask)
                    {
                        describe = string.Format("今日累计观看广告<color=red>{0}</color>次", _taskConfig.tagNum);
                    }
                    else
                    {
                        describe = string.Format("累计观看广告<color=red>{0}</color>次", _taskConfig.tagNum);
                    }
                   
                    break;
                default:
                    break;
            }
            
            return describe;
        }

        #endregion
    }
}
