/*
 * Serializable holder for a single unsigned count of seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class MyTime
{
   	public uint seconds;
}
