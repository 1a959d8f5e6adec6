using System;
using UnityEngine;

[Serializable]
public class ChargeMeter
{
	[SerializeField]
	private float chargeTime = 1f;

	private float charge;

	public float ChargeNormal => charge;

	public void Charge()
	{
		charge = Mathf.Clamp01(charge + Time.deltaTime / chargeTime);
	}

	public void Reset()
	{
		charge = 0f;
	}
}
