using System;
using UnityEngine;

// A button: its tk2dUIItem's click and down come to onClick and onDown; a click sends `message` by default.
[RequireComponent(typeof(tk2dUIItem))]
public class UIButton : UIGroup
{
    [Serializable]
    public class Message
    {
        public GameObject target;
        public string methodName;
    }

    public Message message = new Message();

    protected override void Awake()
    {
        base.Awake();
        var item = GetComponent<tk2dUIItem>();
        item.OnClickUIItem += onClick;
        item.OnDownUIItem += onDown;
    }

    protected virtual void onClick(tk2dUIItem item)
    {
        if (message.target != null && !string.IsNullOrEmpty(message.methodName))
            message.target.SendMessage(message.methodName, item, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void onDown(tk2dUIItem item)
    {
    }
}
