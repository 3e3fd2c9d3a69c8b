/*
 * Specializes NetworkUpgradeItem without adding any members of its own.
 */
using UnityEngine;

public class NetworkBrandSofa : NetworkUpgradeItem
{
}
