/*
 * Gun type that adds nothing of its own to BaseGun.
 */
using UnityEngine;

public class HandGun : BaseGun
{
}
