/*
 * Shows and hides the escape menu with a 0.2 second fade, and quits the application on request.
 */
using DG.Tweening;
using UnityEngine;

public class EscapeMenu : MonoBehaviour
{

	public GameObject escapeMenu;
	public CanvasGroup menuCanvasGroup;

	// Use this for initialization
	void Start()
	{
		menuCanvasGroup.alpha = 0;
		escapeMenu.SetActive(false);
	}

	public void Toggle()
	{
		if (escapeMenu.activeSelf)
			Resume();
		else
			Show();
	}

	void Show()
	{
		escapeMenu.SetActive(true);
		menuCanvasGroup.DOFade(1, 0.2f);
	}

	/// <summary>
	/// The menu is deactivated only after the fade-out finishes, so the fade stays visible.
	/// </summary>
	public void Resume()
	{
		Sequence seq = DOTween.Sequence();
		seq.Append(menuCanvasGroup.DOFade(0, 0.2f));
		seq.AppendCallback(ResumeCallback);
	}

	private void ResumeCallback()
	{
		escapeMenu.SetActive(false);
	}

	public void Quit()
	{
		Application.Quit();
	}
}
