/*
 * Single on-screen numeric keypad shared by every FullscreenInput. Open copies the target's text,
 * slides the pad in and overrides the nav bar gradient; digits come from the buttons or the
 * physical keys and are capped at maxLength. Submit writes the text back to the target, while
 * Close only hides, removes the override and clears the text. FakeOS checks isOpen so Home and
 * Back close the keypad first.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	public class FullscreenKeyboard : MonoBehaviour
	{
		private static FullscreenKeyboard instance;

		public TextMeshProUGUI displayText;
		private FullscreenInput targetInput;
		private int maxLength;

		public bool isOpen;
		private string currentText = string.Empty;

		public Button[] numberButtons;

		public RectTransform keyboardContainer;
		public Image backgroundColor;

		public static FullscreenKeyboard Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
			// Hidden from the start; Start then runs only when the keypad is first activated,
			// which is when the button listeners get registered.
			this.gameObject.SetActive(false);
		}

		// Use this for initialization
		void Start()
		{
			for (int i = 0; i < numberButtons.Length; i++)
			{
				// A fresh local on each pass gives every listener its own digit: button i types i.
				string number = i.ToString();
				numberButtons[i].onClick.AddListener(()=>
					{
						PressNumber(number);
					});
			}
		}

		public void Open(FullscreenInput targetInput, int maxLength = 5)
		{
			this.targetInput = targetInput;
			this.maxLength = maxLength;
			currentText = targetInput.GetText();
			UpdateDisplay();
			this.gameObject.SetActive(true);
			isOpen = true;

			// The "keyboard" override forces the gradient off until Close removes it.
			FakeOS.Instance.AddNavBarGradientOverride("keyboard", false);

			keyboardContainer.DOAnchorPosY(0, 0.2f);
			backgroundColor.DOFade(0.5f, 0.2f);
		}

		/// <summary>
		/// Pairs in digit order: index i stands for digit i / 2.
		/// </summary>
		KeyCode[] keyCodes = new KeyCode[]
		{
			KeyCode.Alpha0, KeyCode.Keypad0,
			KeyCode.Alpha1, KeyCode.Keypad1,
			KeyCode.Alpha2, KeyCode.Keypad2,
			KeyCode.Alpha3, KeyCode.Keypad3,
			KeyCode.Alpha4, KeyCode.Keypad4,
			KeyCode.Alpha5, KeyCode.Keypad5,
			KeyCode.Alpha6, KeyCode.Keypad6,
			KeyCode.Alpha7, KeyCode.Keypad7,
			KeyCode.Alpha8, KeyCode.Keypad8,
			KeyCode.Alpha9, KeyCode.Keypad9
		};

		public void Update()
		{
			// Keys are not read while the closing slide plays.
			if (!isOpen)
			{
				return;
			}
			for (int i = 0; i < keyCodes.Length; i++)
			{
				if (Input.GetKeyDown(keyCodes[i]))
				{
					// Example: index 7 is Keypad3 and Mathf.FloorToInt(3.5) gives digit 3.
					int digit = Mathf.FloorToInt(i / 2.0f);
					PressNumber(digit.ToString());
				}
			}
			if (Input.GetKeyDown(KeyCode.Backspace))
			{
				Backspace();
			}
			if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
			{
				Submit();
			}
		}

		public void Submit()
		{
			SoundManager.Instance.PlaySFX("pop");
			// Only Submit copies the text back; closing by other paths discards it.
			targetInput.SetText(currentText);
			Close();
		}

		public void Backspace()
		{
			SoundManager.Instance.PlaySFX("pop");

			if (currentText.Length > 0)
			{
				currentText = currentText.Substring(0, currentText.Length - 1);
			}
			UpdateDisplay();
		}

		public void Close()
		{
			// The pad slides down to y -1070 while the dim background fades out over the same 0.2
			// seconds.
			keyboardContainer.DOAnchorPosY(-1070, 0.2f);
			// Deactivated once the fade ends, so the closing slide stays visible, unless opened
			// again meanwhile.
			backgroundColor.DOFade(0, 0.2f).OnComplete(() =>
				{
					if (!isOpen)
					{
						this.gameObject.SetActive(false);
					}
				});

			FakeOS.Instance.RemoveNavBarGradientOverride("keyboard");
			// Clears the text, so the next Open starts again from the target's own value.
			Reset();
			isOpen = false;
		}

        public void Reset()
        {
			SoundManager.Instance.PlaySFX("pop");
			currentText = string.Empty;
			UpdateDisplay();
		}

		private void PressNumber(string number)
		{
			SoundManager.Instance.PlaySFX("pop");

			// Digits beyond maxLength are dropped, though the click sound still plays.
			if (currentText.Length < maxLength)
			{
				currentText += number;
			}
			UpdateDisplay();
		}

		public void UpdateDisplay()
		{
			this.displayText.text = currentText;
		}
	}
}
