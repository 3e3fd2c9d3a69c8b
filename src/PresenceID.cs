/*
 * Values run from None = 0 up to ach_notif_27 = 27, so the number in each ach_notif member's name
 * equals its integer value.
 */
using System.Runtime.CompilerServices;

public enum PresenceID
{
	None,
	ach_notif_1,
	ach_notif_2,
	ach_notif_3,
	ach_notif_4,
	ach_notif_5,
	ach_notif_6,
	ach_notif_7,
	ach_notif_8,
	ach_notif_9,
	ach_notif_10,
	ach_notif_11,
	ach_notif_12,
	ach_notif_13,
	ach_notif_14,
	ach_notif_15,
	ach_notif_16,
	ach_notif_17,
	ach_notif_18,
	ach_notif_19,
	ach_notif_20,
	ach_notif_21,
	ach_notif_22,
	ach_notif_23,
	ach_notif_24,
	ach_notif_25,
	ach_notif_26,
	ach_notif_27
}
