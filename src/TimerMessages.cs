/*
 * Keeps scored messages that expire three seconds after being added. AddMessage puts each new one
 * first, and GetMessages hands out the live list for drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Message
{
	public string text;
	public int points;
	public float timer = 3.0f;
}

public class TimerMessages : MonoBehaviour
{
	protected List<Message> msgList;
	// Use this for initialization
	void Start ()
	{
		msgList = new List<Message>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		List<int> remove = new List<int>();
		for (int i=0; i<msgList.Count; i++)
		{
			msgList[i].timer -= Time.deltaTime;
			if (msgList[i].timer <= 0)
			{
				remove.Add(i);
			}
		}
		// Indices are removed from the highest down, so a removal never shifts a position still
		// waiting to be removed.
		while (remove.Count > 0)
		{
			msgList.RemoveAt(remove[remove.Count - 1]);
			remove.RemoveAt(remove.Count - 1);
		}
	}
	
	public void AddMessage (string pText, int pVal)
	{
		Message msg = new Message();
		msg.text = pText;
		msg.points = pVal;
		
		msgList.Insert(0, msg);
	}
	
	public List<Message> GetMessages ()
	{
		return msgList;
	}
}
