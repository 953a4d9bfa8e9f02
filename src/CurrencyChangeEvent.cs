/*
 * Event dispatched under EVENT_NAME that carries which currency changed and a float value.
 */
using System;
using UnityEngine;

public class CurrencyChangeEvent : BaseEvent
{
	public static string EVENT_NAME = "currentChange";

	public ItemType currencyType;

	public float value;

	public CurrencyChangeEvent(UnityEngine.Object _sender)
	{
		sender = _sender;
	}
}
