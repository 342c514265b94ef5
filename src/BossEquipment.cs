using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icons of one boss's four artifacts, in artifact order.
/// </summary>
public class BossEquipment : MonoBehaviour
{
	public List<Sprite> icons;
}
