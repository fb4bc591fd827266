/*
 * Slides a character panel up from below, reveals a message letter by letter, then slides it back
 * down. Start records the panel's resting height in _startY and parks it _hideOffset lower, then
 * requests a word after two seconds. PrintText tweens back to _startY, which is 0 until Start
 * runs. Only one print routine runs at a time: a new call stops the old one, so that call's
 * onComplete never fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace Howl
{
	public class UIManager : Singleton<UIManager>
	{
		[SerializeField] private float _textSpeed = 1f;
		[SerializeField] private TextMeshProUGUI _prompt, _skeletonTxt;
		[SerializeField] private GameObject _skeletonGroup;
		[SerializeField] private float _hideOffset = 500f, _overshoot = 10f;

		private float _startY;
		private Coroutine _printing;

		private IEnumerator Start()
		{
			// The resting height is captured before the move so later tweens can return to it.
			_startY = _skeletonGroup.transform.localPosition.y;
			_skeletonGroup.transform.localPosition = new Vector3(_skeletonGroup.transform.localPosition.x, _startY - _hideOffset,
				_skeletonGroup.transform.localPosition.z);

			ClearPrompt();

			yield return new WaitForSeconds(2f);
			AskForWord("LAUGH");

		}

		public void SetPrompt(string prompt)
		{
			_prompt.text = prompt;
			_prompt.gameObject.SetActive(true);
		}

		public void ClearPrompt()
		{
			_prompt.gameObject.SetActive(false);
		}

		public void PrintText(string text, Action onComplete = null)
		{
			_skeletonTxt.text = string.Empty;
			IEnumerator Routine()
			{
				_skeletonGroup.SetActive(true);
				_skeletonGroup.transform.DOLocalMoveY(_startY, .7f).SetRelative(false).SetEase(Ease.OutElastic); // bring out
				yield return new WaitForSeconds(1f);

				_skeletonTxt.text = text;
				// Reveal time is string length, tags included, times _textSpeed; 20 characters at
				// 1 take 20 seconds.
				float length = _skeletonTxt.text.Length * _textSpeed;
				float curTime = 0f;

				// text scroll present
				while (curTime < length)
				{
					float val = curTime / length;
					// For 10 characters over 10 seconds, at 3 seconds val is 0.3, so 3 characters
					// show.
					_skeletonTxt.maxVisibleCharacters = Mathf.RoundToInt(val * _skeletonTxt.text.Length); 
					curTime += Time.deltaTime;

					yield return null;
				}

				// The loop can exit before every character is revealed, so all are shown
				// explicitly.
				_skeletonTxt.maxVisibleCharacters = _skeletonTxt.text.Length;
				yield return new WaitForSeconds(2.5f);
				// hide text

				_skeletonGroup.transform.DOLocalMoveY(_startY - _hideOffset, .5f).SetRelative(false);
				yield return new WaitForSeconds(.5f);

				onComplete?.Invoke();
			}
			if (_printing != null) StopCoroutine(_printing);
			_printing = StartCoroutine(Routine());
		}

		public void AskForWord(string word)
		{
			PrintText(
				"HELLO!!! My name is Cal! I haven't had any milk today, so my bones are very achy - could you please do me a solid and make me... " +
				"\n<b><size=110%><align=\"center\">" + word + "</align></size></b>");
		}

	}
}
