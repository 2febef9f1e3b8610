/*
 * Turns an on-screen eight-direction joystick and touch action buttons into the platformer's Input
 * interface. Start calls Init, which caches the Joystick and JoyButton components from the
 * assigned GameObjects, then rearranges the buttons for the OnlyBoom level mode. The axis
 * properties map the joystick's current direction to fixed values. The state properties compare
 * that direction with lastJoyStickType, which LateUpdate records after each frame's game logic, to
 * produce DOWN, HELD and UP edges. Key remapping, saving, loading and the alternate axes are not
 * supported and only log errors.
 */
using UnityEngine;

namespace PlatformerPro
{
	/// <summary>
	/// 移动端输入
	/// </summary>
	public class MobielInput: Input
	{
		/// <summary>
		/// joystickGo must carry a Joystick component, because LateUpdate and every direction
		/// property read actualJoyStick without a null check.
		/// </summary>
		[Tooltip("8方向摇杆")]
		public GameObject joystickGo;
		/// <summary>
		/// Init looks up a JoyButton on each entry, and the array order becomes the index used by
		/// GetActionButtonState; index 0 also backs ActionButton.
		/// </summary>
		public GameObject[] actionButtonGos;
		protected Joystick actualJoyStick;
		protected JoyButton actualShootButton;
		protected JoyButton[] actualActionButtons;
		protected ITouchButton actualRunButton;
		protected ITouchButton actualPauseButton;
		/// <summary>
		/// Joystick direction from the end of the previous frame, stored as an int; the state
		/// properties compare it with the current direction to detect changes.
		/// </summary>
		protected int lastJoyStickType;

		private void Start()
		{
			Init();
			// OnlyBoom mode needs at least two buttons: button 1 is scaled to 1.2 times its size
			// and moved onto button 0's position, and button 0 is hidden. Init runs first, so both
			// buttons are already cached.
			if(DataCenter.Instance.CurrentMapData.levelMod==LevelMod.OnlyBoom)
			{
				actionButtonGos[1].transform.localScale= Vector3.one*1.2f;
				actionButtonGos[1].transform.position=actionButtonGos[0].transform.position;
				actionButtonGos[0].SetActive(false);
			}
		}
		protected virtual void Init()
		{
			if (joystickGo != null)
			{
				actualJoyStick = (Joystick)joystickGo.GetComponent(typeof(Joystick));
				if (actualJoyStick == null)
					Debug.LogWarning("Couldn't find an JoystickController on the joystick GameObject");
			}

			// The array matches the length of actionButtonGos, and a null GameObject leaves its
			// slot null.
			actualActionButtons = new JoyButton[actionButtonGos.Length];
			for (int i = 0; i < actionButtonGos.Length; i++)
			{
				if (actionButtonGos[i] != null)
				{
					actualActionButtons[i] = (JoyButton)actionButtonGos[i].GetComponent(typeof(JoyButton));
					if (actualActionButtons[i] == null)
						Debug.LogWarning("Couldn't find a Joybutton on the action button GameObject for button " + i);
				}
			}
		}

		/// <summary>
		/// LateUpdate runs after Update, so properties read during Update still see the previous
		/// frame's direction. Recording it only here keeps each DOWN or UP edge to a single frame.
		/// </summary>
		private void LateUpdate()
		{
			// A DOWN from PauseButton toggles the pause through TimeManager before the direction
			// is recorded.
			if(PauseButton==ButtonState.DOWN)
			{
				TimeManager.Instance.TogglePause(false);
			}
			lastJoyStickType = (int)actualJoyStick.joyStickType;
		}

		/// <summary>
		/// Only pure left or right count, so a diagonal returns 0. For example, upleft gives 0 here
		/// but -1 from HorizontalAxisDigital.
		/// </summary>
		public override float HorizontalAxis
		{
			get
			{
				switch (actualJoyStick.joyStickType)
				{
					case JoyStickType.left:
						return -1f;
					case JoyStickType.right:
						return 1f;
					default:
						return 0f;
				}
			}
		}
		/// <summary>
		/// Diagonals count toward their horizontal side.
		/// </summary>
		public override int HorizontalAxisDigital
		{
			get
			{
				switch (actualJoyStick.joyStickType)
				{
					case JoyStickType.left:
					case JoyStickType.upleft:
					case JoyStickType.downleft:
						return -1;
					case JoyStickType.right:
					case JoyStickType.upright:
					case JoyStickType.downright:
						return 1;
					default:
						return 0;
				}
			}
		}
		/// <summary>
		/// DOWN needs a change from nottouch straight to left or right. HELD needs the same left or
		/// right in both frames, and UP needs left or right followed by nottouch. Any other change,
		/// such as left to right or left to upleft, gives NONE.
		/// </summary>
		public override ButtonState HorizontalAxisState
		{
			get
			{
				//新按下
				if (lastJoyStickType == (int)JoyStickType.nottouch)
				{
					if (actualJoyStick.joyStickType == JoyStickType.left || actualJoyStick.joyStickType == JoyStickType.right)
					{
						return ButtonState.DOWN;
					}
				}
				if (lastJoyStickType == (int)JoyStickType.left && lastJoyStickType == (int)actualJoyStick.joyStickType || lastJoyStickType == (int)JoyStickType.right && lastJoyStickType == (int)actualJoyStick.joyStickType)
				{
					return ButtonState.HELD;
				}
				if (lastJoyStickType == (int)JoyStickType.left || lastJoyStickType == (int)JoyStickType.right)
				{
					if (actualJoyStick.joyStickType == JoyStickType.nottouch)
					{
						return ButtonState.UP;
					}
				}
				return ButtonState.NONE;
			}
		}

		/// <summary>
		/// Only pure up or down count, so diagonals give 0.
		/// </summary>
		public override float VerticalAxis
		{
			get
			{
				switch (actualJoyStick.joyStickType)
				{
					case JoyStickType.up:
						return 1f;
					case JoyStickType.down:
						return -1f;
					default:
						return 0f;
				}
			}
		}
		public override int VerticalAxisDigital
		{
			get
			{
				switch (actualJoyStick.joyStickType)
				{
					case JoyStickType.up:
					case JoyStickType.upleft:
					case JoyStickType.upright:
						return 1;
					case JoyStickType.down:
					case JoyStickType.downleft:
					case JoyStickType.downright:
						return -1;
					default:
						return 0;
				}
			}
		}
		/// <summary>
		/// Applies the same edge rules as HorizontalAxisState to up and down.
		/// </summary>
		public override ButtonState VerticalAxisState
		{
			get
			{
				//新按下
				if (lastJoyStickType == (int)JoyStickType.nottouch)
				{
					if (actualJoyStick.joyStickType == JoyStickType.up || actualJoyStick.joyStickType == JoyStickType.down)
					{
						return ButtonState.DOWN;
					}
				}
				if (lastJoyStickType == (int)JoyStickType.up && lastJoyStickType == (int)actualJoyStick.joyStickType || lastJoyStickType == (int)JoyStickType.down && lastJoyStickType == (int)actualJoyStick.joyStickType)
				{
					return ButtonState.HELD;
				}
				if (lastJoyStickType == (int)JoyStickType.up || lastJoyStickType == (int)JoyStickType.down)
				{
					if (actualJoyStick.joyStickType == JoyStickType.nottouch)
					{
						return ButtonState.UP;
					}
				}
				return ButtonState.NONE;
			}
		}

		/// <summary>
		/// Jump is driven by the joystick's three upward directions rather than a button. Moving
		/// between them, for example up then upleft, matches neither HELD nor UP, so that frame
		/// yields NONE.
		/// </summary>
		public override ButtonState JumpButton
		{
			get
			{
				//新按下
				if (lastJoyStickType == (int)JoyStickType.nottouch)
				{
					if (actualJoyStick.joyStickType == JoyStickType.up || actualJoyStick.joyStickType == JoyStickType.upleft || actualJoyStick.joyStickType == JoyStickType.upright)
					{
						return ButtonState.DOWN;
					}
				}
				if ((lastJoyStickType == (int)JoyStickType.up && lastJoyStickType == (int)actualJoyStick.joyStickType)
					|| (lastJoyStickType == (int)JoyStickType.upleft && lastJoyStickType == (int)actualJoyStick.joyStickType)
					|| (lastJoyStickType == (int)JoyStickType.upright && lastJoyStickType == (int)actualJoyStick.joyStickType))
				{
					return ButtonState.HELD;
				}
				if (lastJoyStickType == (int)JoyStickType.up || lastJoyStickType == (int)JoyStickType.upright || lastJoyStickType == (int)JoyStickType.upleft)
				{
					if (actualJoyStick.joyStickType == JoyStickType.nottouch)
					{
						return ButtonState.UP;
					}
				}
				return ButtonState.NONE;
			}
		}

		public override ButtonState ActionButton
		{
			get {
				// Returns NONE when no action buttons are configured.
				if (actualActionButtons.Length == 0)
					return (ButtonState.NONE);
				return (actualActionButtons[0].ButtonState); }
		}

		public override ButtonState GetActionButtonState(int buttonIndex)
		{
			// Defaults to UP, not NONE, when the array is empty or the index is out of range, so
			// callers see a released button.
			ButtonState state = ButtonState.UP;

			if (actualActionButtons.Length > 0)
			{
				if (buttonIndex >= 0 && actualActionButtons.Length > buttonIndex)
				state = actualActionButtons[buttonIndex].ButtonState;
			}

			return (state);
		}

		/// <summary>
		/// Touch buttons report their own state, so a forced state is only warned about and
		/// ignored.
		/// </summary>
		public override void ForceButtonState(int index, ButtonState state)
		{
			Debug.LogWarning("Touch input does not support force button state");
		}

		public override bool AnyKey
		{
			get
			{
				Touch touch;
				// Only touches in the Began phase count, so a finger held down since an earlier
				// frame does not make AnyKey true.
				int NumTouches = UnityEngine.Input.touchCount;

				for (int n = 0; n < NumTouches; ++n)
				{
					touch = UnityEngine.Input.touches[n];
					if (touch.phase == TouchPhase.Began)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Runtime key and axis configuration is refused. Each of these members logs an error and
		/// returns false, KeyCode.None or an empty string without changing anything.
		/// </summary>
		public override bool SetKey(KeyType type, KeyCode keyCode)
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
			return false;
		}

		public override bool SetKey(KeyType type, KeyCode keyCode, int keyNumber)
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
			return false;
		}

		public override KeyCode GetKeyForType(KeyType type, int keyNumber)
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
			return KeyCode.None;
		}

		public override string GetAxisForType(KeyType type)
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
			return string.Empty;
		}

		public override bool SetAxis(KeyType type, string axis, bool reverseAxis)
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
			return false;
		}

		public override bool SaveInputData()
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
			return false;
		}

		public override bool LoadInputData(string dataName)
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
			return false;
		}

		public override void LoadInputData(StandardInputData data)
		{
			Debug.LogError("BasicTouchInput does not allow for in game control configuration.");
		}

		/// <summary>
		/// The alternate axes log an error on every read and return neutral values, so polling them
		/// each frame fills the log.
		/// </summary>
		public override float AltHorizontalAxis
		{
			get {
				Debug.LogError("BasicTouchInput does not support the alternate axis.");
				return (0f);
			}
		}

		public override int AltHorizontalAxisDigital
		{
			get {
				Debug.LogError("BasicTouchInput does not support the alternate axis.");
				return (0); }
		}

		public override ButtonState AltHorizontalAxisState
		{
			get {
				Debug.LogError("BasicTouchInput does not support the alternate axis.");
				return (ButtonState.NONE); }
		}

		public override float AltVerticalAxis
		{
			get {
				Debug.LogError("BasicTouchInput does not support the alternate axis.");
				return (0f);
			}
		}

		public override int AltVerticalAxisDigital
		{
			get {
				Debug.LogError("BasicTouchInput does not support the alternate axis.");
				return (0); }
		}

		public override ButtonState AltVerticalAxisState
		{
			get {
				Debug.LogError("BasicTouchInput does not support the alternate axis.");
				return (ButtonState.NONE); }
		}

		/// <summary>
		/// Both the run and pause buttons always report NONE.
		/// </summary>
		public override ButtonState RunButton
		{
			get {
				return ButtonState.NONE;
			}
		}

		public override ButtonState PauseButton
		{
			get { return ButtonState.NONE; }
		}

	}
}
