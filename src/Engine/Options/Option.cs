/*
 * Adds one current value per option type on top of Enumeration. The first constructed instance
 * becomes current; each later change calls the new value's OnBecomeCurrentValue and then raises
 * ValueChanged. Setting the same value does nothing, and null only logs an error.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Priravia.Engine.Options
{
	public abstract class Option<T> : Enumeration<T> where T : Option<T>
	{
		public static string OptionName { get; private set; }

		private static T currentValue;
		public static T CurrentValue
		{
			get { return currentValue; }
			set
			{
				if (value == null)
					Debug.LogError("Option value can't be null.");
				else if (currentValue != value)
				{
					currentValue = value;
					currentValue.OnBecomeCurrentValue();
					OnValueChanged();
				}
			}
		}

		public static event GameEngineAction ValueChanged;

		static Option()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
		}

		protected Option(int index, string name) : base(index, name)
		{
			if (CurrentValue == null)
			{
				OptionName = GetType().Name;
				CurrentValue = (T)this;
			}
		}

		private static void OnValueChanged()
		{
			if (ValueChanged != null)
				ValueChanged();
		}

		public static void Set(int index)
		{
			CurrentValue = Get(index);
		}

		public static void Set(string str)
		{
			CurrentValue = Get(str);
		}

		public static void SelectNext()
		{
			// Cycles with wraparound: with four entries, next from index 3 is (3+1)%4 = 0, and
			// previous from 0 is (0+4-1)%4 = 3.
			CurrentValue = List[(List.IndexOf(CurrentValue) + 1) % List.Count];
		}

		public static void SelectPrevious()
		{
			CurrentValue = List[(List.IndexOf(CurrentValue) + List.Count - 1) % List.Count];
		}

		protected virtual void OnBecomeCurrentValue() { }
	}
}
