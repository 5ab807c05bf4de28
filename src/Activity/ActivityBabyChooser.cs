/*
 * Shows this object only when its Name matches a shared active baby, which is picked at random on
 * first read unless set earlier.
 */
using System;
using JaltaRen;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Activity
{
	public class ActivityBabyChooser : MonoBehaviour
	{
		[SerializeField] public BabyPuppet.BabyName Name;

		protected static BabyName? s_ActiveBaby;

		public static BabyPuppet.BabyName ActiveBaby {
			get {
				if (!s_ActiveBaby.HasValue) {
					// Integer Random.Range excludes its upper bound, so with three names this
					// yields 0, 1 or 2.
					s_ActiveBaby = (BabyName)UnityEngine.Random.Range(0, Enum.GetValues(typeof(BabyName)).Length);
				}
				return s_ActiveBaby.Value;
			}
			set {
				s_ActiveBaby = value;
			}
		}

		public void SetActive()
		{
			gameObject.SetActive(Name == ActiveBaby);
		}
	}
}
