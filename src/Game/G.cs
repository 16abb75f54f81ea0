/*
 * Holds game-wide constants. Address maps windows, popups, atlases and effects to asset path
 * strings. InGame holds result codes, grid and cell sizes, animation durations and sizes derived
 * from them. IsDebug forwards the framework's debug flag on every read.
 */
namespace Game {
	public static class G {
		public static bool IsDebug{
			get{
				return SYROTO.GDebug.IsDebug;
			}
		}
		/// <summary>
		/// The members are all static, so the public constructor is not needed to read them. Fields
		/// without readonly can be reassigned at runtime, which changes the path for every later
		/// lookup.
		/// </summary>
		public class Address
		{
			public Address () { }
			public static string DialogSmall = "common/popup/window_dialog_small";
			public static string AtlasCommon = "common/spriteatlas_common";
			public static string WindowGameMain = "game_main/window_game_main";
			public static string AtlasGameMain = "game_main/atlas_game_main";
			public static string GameBall = "game_main/game_ball";
			public static string FxMergeLight = "game_main/fx_merge_light";
			public static string FxHammer = "game_main/fx_hammer";
			public static string FxBomb = "game_main/fx_bomb";
			public static string FxBubble = "game_main/target_fx";
			public static string WindowGameTransition = "game_main/window_game_transition";

			/// <summary>
			/// The readonly paths below are fixed once the type is initialized and cannot be
			/// reassigned.
			/// </summary>
			public static readonly string WindowSuccess = "uipanel/window_success/window_success";
			public static readonly string WindowFailure = "uipanel/window_failure/window_failure";
			public static readonly string PopupComboMoney = "uipanel/popup_combo_money/popup_combo_money";
			public static readonly string PopupSuperMoney = "uipanel/popup_super_money/popup_super_money";
			public static readonly string PopupLuckyMoney = "uipanel/popup_lucky_money/popup_lucky_money";
			public static readonly string PopupTargetMoney = "uipanel/popup_target_money/popup_target_money";
			public static readonly string PopupTask = "uipanel/popup_task/popup_task";
			public static readonly string PopupLuckyDraw = "uipanel/popup_task/popup_luckydraw";
			public static readonly string PopupWithdrawal = "uipanel/popup_withdrawal/popup_withdrawal";
			public static readonly string PopupWithdrawalRecord = "uipanel/popup_withdrawal_record/popup_withdrawal_record";
			public static readonly string PopupFinalReward = "uipanel/popup_finalreward/popup_finalreward";
			public static readonly string PopupFinalLottery = "uipanel/popup_finalreward/popup_finalreward_lottery";
			public static readonly string PopupFinalAward = "uipanel/popup_finalreward/popup_finalreward_award";
			public static readonly string PopupPrompt = "uipanel/popup_prompt/popup_prompt";
			public static readonly string PopupSetting = "uipanel/popup_setting/popup_setting";
			public static readonly string PopupPromptUse = "uipanel/popup_prompt_use/popup_prompt_use";
			public static readonly string PopupRules = "uipanel/popup_rules/popup_rules";
			public static readonly string PopupWeixin = "uipanel/popup_weixin/popup_weixin";
			public static readonly string WithdrawalItem = "uipanel/popup_withdrawal/withdrawalItem";
			public static readonly string PopupMoney = "uipanel/popup_money/popup_money";
			public static readonly string FinalrewardItemLottery = "uipanel/popup_finalreward/finalreward_item_lottery";
			public static readonly string LotteryCell = "uipanel/popup_finalreward/lottery_cell";
			public static readonly string PopupRewardProps = "uipanel/popup_reward_props/popup_reward_props";
			public static readonly string TaskItem = "uipanel/popup_task/task_item";
			public static readonly string PopupMoneySuccess = "uipanel/popup_money_success/popup_money_success";
			public static readonly string RecordItem = "uipanel/popup_withdrawal_record/recordItem";
			public static readonly string PopupNewMoney = "uipanel/popup_new_money/popup_new_money";
			public static readonly string FinalRewardItemCashout = "uipanel/popup_finalreward/finalreward_item_cashout";
			public static readonly string PopupGuideHand = "uipanel/popup_guide_hand/popup_guide_hand";
			public static readonly string PopupGuideBall = "uipanel/popup_guide_ball/popup_guide_ball";
			public static readonly string SigninItem = "uipanel/popup_sign_in/signinItem";
			public static readonly string PopupSignIn = "uipanel/popup_sign_in/popup_sign_in";
			public static readonly string PopupToast = "uipanel/popup_toast";


			public static string WindowPlayerData = "ui/window_player_data";
			public static string HeadItem = "ui/window_player_data/headItem";
			public static string HeadSpriteAtlas = "ui/window_player_data/spriteatlas_head";


			public static string WindowReward = "ui/window_reward";
			public static string RewardItem = "ui/window_reward/reward_Item";

			public static string WindowRoom = "ui/window_room";
			/// <summary>
			/// This is the only path that ends with '/', so a name appended to it gives a path
			/// inside that folder.
			/// </summary>
			public static string Furniture = "ui/furniture/";
			public static string FurnitureItem = "ui/window_room/furniture_Item";
			public static string AtlasRoomFurniture = "ui/room/spriteatlas_room";
			public static string FurniturePos = "ui/furniture/FurniturePos";

			public static string WindowJourney = "ui/window_journey";
			public static string RoomItem = "ui/window_journey/roomItem";
			public static string RoomSpriteAtlas = "";

			public static readonly string CommonSpriteAtlas = "common/atlas_common";
			public static readonly string SettingSpriteAtlas = "uipanel/popup_setting/atlas_setting";
			public static readonly string TaskSpriteAtlas = "uipanel/popup_task/atlas_task";
			public static readonly string SignSpriteAtlas = "uipanel/popup_sign_in/atlas_signin";

		}
		public static class InGame
		{ 
			/// <summary>
			/// Results are plain ints rather than an enum: 0 means the game is still running, 1
			/// means a win and 2 means a loss.
			/// </summary>
			public static int GameResultGaming = 0;
			public static int GameResultWin = 1;
			public static int GameResultLose = 2;

			public static int MaxStoreSlotNumber = 8;
			/// <summary>
			/// With GridRows = 10, the grid's rows are 0 through 9, so these two indices, 10 and
			/// 11, lie just past the last grid row.
			/// </summary>
			public static int TempRowIndex = 10;
			public static int MatchRowIndex = 11;
			/// <summary>
			/// GridColumn and GridRows count cells. CellWidth and CellHeight give each cell's size
			/// in grid units, which PixelScale then converts to UI units.
			/// </summary>
			public static int GridColumn = 8;
			public static int GridRows = 10;
			public static int CellWidth = 6;
			public static int CellHeight = 6;
			public static float PixelScale = 20;
			public static float CellMoveTime = 0.24f;
			public static float CellScaleTime = 0.12f;
			public static float GridEnterStageTime = 0.6f;
			public static int GameLevelBaseId = 100000;
			public static readonly float redpackageButtonTime = 2f;
			public static string WithdrawalBalance = "2000";
			public static readonly string USERMONEYEVENT = "usermoneyevent";
			/// <summary>
			/// Recomputed on every read, so reassigning CellWidth or PixelScale changes it at once:
			/// 6 * 20 = 120.
			/// </summary>
			public static float UICellWidth{
				get{
					return (CellWidth* PixelScale);
				}
			}
			public static float UICellHeight {
				get {
					return (CellHeight * PixelScale);
				}
			}
			/// <summary>
			/// Example: 6 * 8 = 48 grid units. With a 10-row grid, GridHeight is 6 * 10 = 60.
			/// </summary>
			public static int GridWidth{
				get{
					return (CellWidth*GridColumn);
				}
			}
			public static int GridHeight{
				get{
					return (CellHeight*GridRows);
				}
			}
			/// <summary>
			/// Example: 48 * 20 = 960 UI units wide; UIGridHeight likewise gives 60 * 20 = 1200.
			/// </summary>
			public static float UIGridWidth {
				get {
					return (GridWidth * PixelScale);
				}
			}
			public static float UIGridHeight {
				get {
					return (GridHeight * PixelScale);
				}
			}
		}

		
		
	}
}
