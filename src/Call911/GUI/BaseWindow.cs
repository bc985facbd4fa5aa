/*
 * Window base that shows and hides by activating its GameObject; ChangeState toggles using
 * activeSelf, ignoring parent activity.
 */
using UnityEngine;

namespace Call911.GUI
{
	public class BaseWindow : MonoBehaviour
	{
		public virtual void Show()
		{
			gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}

		public virtual void ChangeState()
		{
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}
	}
}
