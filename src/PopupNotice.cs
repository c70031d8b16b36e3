/*
 * Shows one image per notice from the server's common info, each with an optional link, then
 * compares the client version with the server's to decide whether the update popup opens.
 * OpenPopup fills urlList in notice order, and OnClickNotice maps a texture's object name to that
 * index. The do-not-show toggle stores either today's date or a reset value, both in encrypted
 * prefs and in Config.SETTING.
 */
using UnityEngine;
using AvoEx;
using System;
using System.Collections.Generic;

public class PopupNotice : MonoBehaviour 
{
	// CommonPopup
	private CommonPopupScript comm;

	// 기본 변수.
	public UITexture[] textureNoticeList;
	public GameObject objDoNotShow;
	public GameObject objCheckBtn;

	/// <summary>
	/// Entry i holds the link for notice i, matching textureNoticeList[i]. An empty entry means
	/// that image has no link.
	/// </summary>
	public List<string> urlList;


	void Start () {}
	void Update () {}

	// Open PopUp
	public void OpenPopup(JsonClass.CommonInfo commonInfo)
	{
		urlList = new List<string>();
		if(commonInfo.noticeList != null)
		{
			for(int i=0; i< commonInfo.noticeList.Length; i++) 
			{  
				// The popup opens only when there is at least one notice. With no notices, comm is
				// fetched below just for the version check.
				comm = GetComponent<CommonPopupScript>();
				comm.OpenPopup();

				StartCoroutine(Utils.SetImage(commonInfo.noticeList[i].img, textureNoticeList[i]));

				urlList.Add(commonInfo.noticeList[i].url);
			}
		}

		if(comm == null)
			comm = GetComponent<CommonPopupScript>();
		
		// Versions are compared part by part as integers. For example, 1.2.3 against 1.3.0 has
		// equal majors and minor 2 < 3 with major 1 <= 1, so the update popup opens. By contrast,
		// 2.0.0 against 1.5.0 opens nothing because the current major is higher.
		string[] currentVersion = Config.CLIENT_VERSION.Split ('.');
		string[] newVersion = commonInfo.clientVersion.Split ('.');
		
		// 현재 버전이 더 낮을 경우 업데이트 팝업 오픈.
		if(Convert.ToInt32(currentVersion[0]) < Convert.ToInt32(newVersion[0]))
		{
			comm.WbcManager.PopupNewVersion.OpenPopup();
		}
		else if(Convert.ToInt32(currentVersion[1]) < Convert.ToInt32(newVersion[1]))
		{
			if(Convert.ToInt32(currentVersion[0]) <= Convert.ToInt32(newVersion[0]))
				comm.WbcManager.PopupNewVersion.OpenPopup();
		}
		else if(Convert.ToInt32(currentVersion[2]) < Convert.ToInt32(newVersion[2]))
		{
			if(Convert.ToInt32(currentVersion[0]) <= Convert.ToInt32(newVersion[0]) &&
			   Convert.ToInt32(currentVersion[1]) <= Convert.ToInt32(newVersion[1]))
				comm.WbcManager.PopupNewVersion.OpenPopup();
		}
	}
	
	// Close PopUp
	public void ClosePopup()
	{
		comm = GetComponent<CommonPopupScript>();
		comm.ClosePopup();
	}

	// 공지 이미지 클릭 시 해당 url 오픈.
	public void OnClickNotice(GameObject notice)
	{
		switch(notice.name)
		{
			case "TextureNotice1":
			// Each texture name maps to a fixed urlList index. The count check keeps a click on an
			// image with no notice from reading past the list.
			if(urlList.Count > 0 && urlList[0] != string.Empty)
					Application.OpenURL(urlList[0]);
				break;
			case "TextureNotice2":
				if(urlList.Count > 1 && urlList[1] != string.Empty)
					Application.OpenURL(urlList[1]);
				break;
			case "TextureNotice3":
				if(urlList.Count > 2 && urlList[2] != string.Empty)
					Application.OpenURL(urlList[2]);
				break;
			case "TextureNotice4":
				if(urlList.Count > 3 && urlList[3] != string.Empty)
					Application.OpenURL(urlList[3]);
				break;
		}
	}

	// 오늘하루 보지 않기 클릭시
	public void OnClickDoNotShow()
	{
		// The check mark shows the current state. When it is visible, a click clears the saved
		// value to 0/0/0; when it is hidden, a click saves today as year/month/day without zero
		// padding.
		if(objCheckBtn.activeSelf)   // 체크시 해당키 삭제.
		{
			EncryptPrefs.SetString("NOTICE", "0/0/0");
			Config.SETTING.NOTICE_TIME = "0/0/0";
			objCheckBtn.SetActive(false);
		}
		else  // 체크 해제시 현재 시간 저장.
		{
			DateTime toDay = DateTime.Now;
			string timeString = toDay.Year + "/" + toDay.Month + "/" + toDay.Day;
 
			EncryptPrefs.SetString("NOTICE", timeString);
			Config.SETTING.NOTICE_TIME = timeString;
			objCheckBtn.SetActive(true);
		}
	}

}
