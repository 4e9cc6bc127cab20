using System;
using DG.Tweening;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// An app of the AppContainer; FakeOS finds it by its GameObject's name, resumes and pauses it.
	/// The app's object holds the CanvasGroup that fades it in and out.
	/// </summary>
	public abstract class AbstractApp : MonoBehaviour
	{
		public Sprite appIcon;
		public bool enableNavBarGradient;
		public bool isDirty;

		private Tween fade;

		/// <summary>
		/// Apps of one family share one entry in the task manager; by default an app is its own
		/// family.
		/// </summary>
		public virtual string family
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Returns true when the app used the back press itself.
		/// </summary>
		public virtual bool Back()
		{
			return false;
		}

		public virtual void OnResume()
		{
		}

		/// <summary>
		/// Shows the app; with animate, onComplete runs at the end of the fade-in, else at once.
		/// </summary>
		public void ResumeApp(bool animate, Action onComplete)
		{
			StopFade();
			gameObject.SetActive(true);
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			if (animate)
			{
				canvasGroup.alpha = 0f;
				fade = canvasGroup.DOFade(1f, 0.2f).OnComplete(() =>
				{
					if (onComplete != null)
					{
						onComplete();
					}
				});
			}
			else
			{
				canvasGroup.alpha = 1f;
			}

			OnResume();

			if (!animate && onComplete != null)
			{
				onComplete();
			}
		}

		public void PauseApp(bool animate)
		{
			StopFade();
			if (animate)
			{
				fade = GetComponent<CanvasGroup>().DOFade(0f, 0.2f).OnComplete(() =>
				{
					gameObject.SetActive(false);
				});
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		private void StopFade()
		{
			if (fade != null)
			{
				fade.Kill();
				fade = null;
			}
		}

		public void ForceNavBarGradient(bool state)
		{
			FakeOS.Instance.SetNavBarGradientAppState(state);
		}
	}
}
