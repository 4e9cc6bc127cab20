/*
 * Hands PhoneScene.Build to Player.Load, then runs Player over the console's streams.
 */
using System;
using UnityEngine;

namespace LostPhone.Example
{
	public static class Program
	{
		public static void Main()
		{
			Player.Load(PhoneScene.Build);
			Player.Run(Console.In, Console.Out);
		}
	}
}
