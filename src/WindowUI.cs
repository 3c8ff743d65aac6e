/*
 * Queues popup messages in a single shared window. Show appends a title and info pair and displays
 * the head of the queue if nothing is showing. Hide removes the head and triggers the hide
 * animation. FromAnimHide clears isShow and then shows the next entry, or turns off Content when
 * the queue is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WindowUI : MonoBehaviour {
	public static WindowUI Instance;

	public class InfoContent
	{
		public string Title;
		public string Info;

		public InfoContent (string Title, string Info){
			this.Title = Title;
			this.Info = Info;
		}
		
	}

	public GameObject Content;
	public Text Title;
	public Text Info;

	List<InfoContent> contents;

	public bool isShow;
	public Animator anim;

	void Awake(){
		// The last instance to wake becomes the shared Instance.
		Instance = this;
		contents = new List<InfoContent>();
		Content.SetActive(false);
	}

	public void Hide(){
		if (contents.Count > 0)
			contents.RemoveAt(0);
		anim.SetTrigger("hide");

	}

	public void Show(string Title, string Info){
		
		contents.Add(new InfoContent(Title,Info));

		if (!isShow && contents.Count > 0){
			Show_(contents[0].Title,contents[0].Info);
		}

	}

	void Show_(string Title, string Info){
		
		isShow = true;
		Content.SetActive(true);

		this.Title.text = Title;
		this.Info.text = Info;
		anim.SetTrigger("show");

	}

	public void FromAnimHide(){
		isShow = false;
		if (contents.Count > 0){
			Show_(contents[0].Title,contents[0].Info);
		} else Content.SetActive(false);
	}
}
