/*
 * Shows tasks and achievements on two tabs, built from Vendor.GetTaskConfig. OnTaskConfig stores
 * both lists and reorders them. The tab buttons call RefreshItem, which fills a pool of
 * GameTaskItem rows that grows but never shrinks. A row's callback either closes the popup or
 * claims the reward, and a successful claim opens a reward popup and requests the config again.
 * _isOnTask, set by TaskIsOn, chooses the list and the counter that every later step uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
namespace Game {
    public class PopupTask : PopupBase {
        protected RectTransform root;
        protected UIButton btnClose;
        protected UIButton btnTask;
        protected UIButton btnAchievement;
        protected RectTransform content;
        protected GameObject taks1;
        protected GameObject taks2;
        protected GameObject achievement1;
        protected GameObject achievement2;
        protected RectTransform taskWeixinItem;
        protected RectTransform scrollview;

        /// <summary>
        /// Row pool reused across tab switches; row i always shows entry i of the current list.
        /// </summary>
        private List<GameTaskItem> _taskItems;
        private GameTaskItem taskItem;

        private List<TaskItemData> _taskItemDatas;
        private List<TaskItemData> _achievementDatas;

        /// <summary>
        /// True while the task tab is shown; the row callback, the reward callback and each row's
        /// InitData read it.
        /// </summary>
        private bool _isOnTask;
        private GameMoneyProgress _moneyProgress;
        private PopupRewardProps _popupReward;

        protected override void OnCreateOver() {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");

            btnClose = FindUI<UIButton>("btn_close");
            btnTask = FindUI<UIButton>("btn_task");
            btnAchievement = FindUI<UIButton>("btn_achievement");
            content = FindUI<RectTransform>("content");
            taks1 = FindObj<GameObject>("taks_1");
            taks2 = FindObj<GameObject>("taks_2");
            achievement1 = FindObj<GameObject>("achievement_1");
            achievement2 = FindObj<GameObject>("achievement_2");
            taskWeixinItem = FindUI<RectTransform>("task_weixin_item");
            scrollview = FindUI<RectTransform>("scrollView");
        }

        public override void Init() {
            base.Init();

            btnClose.onClick.AddListener(OnClose);
            btnTask.onClick.AddListener(OnTaskEvent);
            btnAchievement.onClick.AddListener(OnAchievementEvent);

            _taskItems = new List<GameTaskItem>();

            _moneyProgress = UI.AddSubUI<GameMoneyProgress>(taskWeixinItem);

            TaskIsOn(true);

            // If OnTaskConfig has not run by the next line, both lists are still null and
            // RefreshItem shows no rows.
            Vendor.GetTaskConfig(OnTaskConfig);

            OnTaskEvent();
            // Runs only here, so the scroll view grows by the progress bar's height once per
            // popup.
            OnRefreshItem();
            Vendor.ShowInterstitial("2");
        }

        private void OnTaskConfig(TaskListData data) {
            _taskItemDatas = data.taskList.ToList();
            _achievementDatas = data.achievementList.ToList();

            SortTaskList(ref _taskItemDatas);
            SortTaskList(ref _achievementDatas);
        }

        /// <summary>
        /// Reorders in place in two passes. The first moves every status-2 entry to the front and
        /// the second moves every status-1 entry to the back, with other statuses left between;
        /// neither keeps relative order. Example: statuses [0,2,1,2] become [2,2,1,0] after the
        /// first pass and [2,2,0,1] after the second.
        /// </summary>
        private void SortTaskList(ref List<TaskItemData> taskItemDatas) {
            TaskItemData temp;

            for (int i = 0; i < taskItemDatas.Count; i++) {
                if (i != 0) {
                    // 将奖励列表重排序：未完成在首位
                    temp = taskItemDatas[i];
                    // Swaps with the first earlier entry that is not status 2; the status-2
                    // entries already form the front block, so that block grows by one.
                    if (taskItemDatas[i].status == 2) {
                        for (int j = 0; j < i; j++) {
                            if (taskItemDatas[j].status != 2) {
                                taskItemDatas[i] = taskItemDatas[j];
                                taskItemDatas[j] = temp;
                                break;
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < taskItemDatas.Count; i++) {
                // 将已领取状态项放后面
                temp = taskItemDatas[i];
                if (taskItemDatas[i].status == 1) {
                    // Searches from i onward; when no later entry differs from status 1, this
                    // entry stays where it is.
                    for (int j = i; j < taskItemDatas.Count; j++) {
                        if (taskItemDatas[j].status != 1) {
                            taskItemDatas[i] = taskItemDatas[j];
                            taskItemDatas[j] = temp;
                            break;
                        }
                    }
                }
            }
        }

        private void OnTaskEvent() {
            TaskIsOn(true);
            RefreshItem(_taskItemDatas);
        }

        private void OnAchievementEvent() {
            TaskIsOn(false);
            RefreshItem(_achievementDatas);
        }

        private void OnRefreshItem() {
            if (_moneyProgress.IsActive) {
                scrollview.sizeDelta = new Vector2(scrollview.rect.width, scrollview.rect.height + _moneyProgress.GetHight);
            }
        }
        private void TaskIsOn(bool isOn) {
            _isOnTask = isOn;

            achievement1.SetActive(_isOnTask);
            achievement2.SetActive(!_isOnTask);
            taks1.SetActive(!_isOnTask);
            taks2.SetActive(_isOnTask);
        }

        private void OnTaskCallBack(TaskItemData data) {
            if (_isOnTask) {
                // The task tab compares the target with alreadyNum and the achievement tab with
                // alreadyAllNum; tagNum 5 against alreadyNum 3 closes the popup instead of
                // claiming.
                if (data.tagNum > data.alreadyNum) {
                    OnClose();
                } else {
                    Vendor.GetTaskReward(data.taskId, OnTaskRewardCallBack); 
                }
            } else {
                if (data.tagNum > data.alreadyAllNum) {
                    OnClose();
                } else {
                    Vendor.GetAchievementReward(data.taskId, OnTaskRewardCallBack); 
                }
            }
        }

        private void OnTaskRewardCallBack(TaskRewardData rewardData) {
            if (rewardData.Success) {
                _popupReward = UI.OpenPopup<PopupRewardProps>(G.Address.PopupRewardProps, true);
                // float.Parse throws on an amount that is not numeric; the amount has a dot
                // decimal, whatever the device culture.
                _popupReward.InitData(RewardType.Money, float.Parse(rewardData.amount, CultureInfo.InvariantCulture));
                // RefreshItem below uses whatever lists are stored when it is reached, so they
                // hold the new config only if OnTaskConfig has already run.
                Vendor.GetTaskConfig(OnTaskConfig);
                if (_isOnTask) {
                    RefreshItem(_taskItemDatas);
                } else {
                    RefreshItem(_achievementDatas);
                }
            } else {
                UI.Toast(rewardData.msg);
            }
        }
        private void RefreshItem(List<TaskItemData> taskConfigs) {
            if (taskConfigs == null) {return;}

            // Every row is hidden first so rows past the new list's length stay hidden; 5 pooled
            // rows and 3 entries leave rows 3 and 4 hidden.
            foreach (GameTaskItem item in _taskItems) {
                item.Active = false;
            }
            for (int i = 0; i < taskConfigs.Count; i++) {
                // A row is cloned only when the pool is short, and its callback is wired once at
                // creation, so reused rows keep the same handler.
                if (i >= _taskItems.Count) {
                    taskItem = UI.AddSubUI<GameTaskItem>(ResMan.Clone(G.Address.TaskItem, content));
                    taskItem._TaskCallBack = OnTaskCallBack;
                    _taskItems.Add(taskItem);
                }
                taskItem = _taskItems[i];
                taskItem.Active = true;
                taskItem.InitData(taskConfigs[i], _isOnTask);
            }
        }
    }

}
