/*
 * Shows a long text one page of lines at a time, with up and down buttons. SetText measures where
 * the text wraps and then shows page 0. SetTextPage cuts the text from the start of the page's
 * first line up to the start of the next page's first line.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class TalkWindow : MonoBehaviour {

	public string talkText;
	public Text talkTextBox;
	public Text titleBox;
	public Button upButton;
	public Button downButton;

	public void SetTitle(string text) {
		titleBox.text = text;
	}

	public void SetText(string text) {
		talkText = text;
		talkTextBox.text = talkText;
		// Overflow is allowed during the forced canvas update, so the text generator lays out
		// every line and not only the visible ones.
		talkTextBox.verticalOverflow = VerticalWrapMode.Overflow;
		Canvas.ForceUpdateCanvases();
		talkTextBox.verticalOverflow = VerticalWrapMode.Truncate;
		lineCount = talkTextBox.cachedTextGenerator.lineCount;
		lines = talkTextBox.cachedTextGenerator.lines.ToList();
		// For example, 15 lines at 7 per page gives 3 pages.
		pageCount = Mathf.CeilToInt((lineCount * 1.0f) / linesPerPage);
		SetTextPage(0);
	}

	public int lineCount;
	public int pageCount;
	public List<UILineInfo> lines = new List<UILineInfo>();
	public int currentPage = 0;
	public int linesPerPage = 7;

	public void SetTextPage(int pageNr) {
		currentPage = pageNr;
		currentPage = Mathf.Clamp(currentPage, 0, pageCount);
		if (pageCount == 0) {
			talkTextBox.text = string.Empty;
		} else {
			int endIndex = ((lines.Count() - 1) >= ((currentPage + 1) * linesPerPage)) ? (lines[((currentPage + 1) * linesPerPage)].startCharIdx) : talkText.Length;
			talkTextBox.text = talkText.Substring(lines[(currentPage * linesPerPage)].startCharIdx, endIndex - lines[(currentPage * linesPerPage)].startCharIdx);
		}
		upButton.gameObject.SetActive(currentPage > 0);
		// The down button is shown only while a later page exists.
		downButton.gameObject.SetActive(currentPage < pageCount - 1);
	}

	public void UpText() {
		SetTextPage(currentPage - 1);
	}

	public void DownText() {
		SetTextPage(currentPage + 1);
	}
}
