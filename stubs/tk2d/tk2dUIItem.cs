// Stand-in for tk2d (2D Toolkit): tk2dUIItem, a button: down, up, click and release raise its events and send its messages to its target.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "", SendMessageOnUpMethodName = "", SendMessageOnClickMethodName = "", SendMessageOnReleaseMethodName = "";

	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;

	// Stand-in only: a finger's press (the start program and tk2dUIManager call these).
	public void down()
	{
		tk2dUIManager.pressed = this;
		OnDown?.Invoke();
		OnDownUIItem?.Invoke(this);
		send(SendMessageOnDownMethodName);
	}

	public void up()
	{
		if (tk2dUIManager.pressed == this) tk2dUIManager.pressed = null;
		OnUp?.Invoke();
		OnUpUIItem?.Invoke(this);
		send(SendMessageOnUpMethodName);
		OnRelease?.Invoke();
		OnReleaseUIItem?.Invoke(this);
		send(SendMessageOnReleaseMethodName);
	}

	public void click()
	{
		OnClick?.Invoke();
		OnClickUIItem?.Invoke(this);
		send(SendMessageOnClickMethodName);
	}

	void send(string method)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
			sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
	}
}
