/*
 * Clip quality, state, type and publish stage are plain zero-based enums; only VideoEffect holds
 * single-bit flags that combine with |.
 */
using System;
using System.Runtime.CompilerServices;

public enum VideoClipQuality
{
	None,
	Common,
	Rare,
	VeryRare,
	Epic,
	Legendary
}

public enum VideoClipState
{
	None,
	Corrupt,
	Copyright,
	NotMonetization
}

public enum VideoClipType
{
	Common,
	Error,
	Bonus
}

[Flags]
public enum VideoEffect
{
	None = 0x0,
	Postpro = 0x1,
	OutBumper = 0x2,
	InBumper = 0x4,
	Wipe = 0x8,
	Copyright = 0x10,
	Corrupt = 0x20
}

/// <summary>
/// Stages are numbered in declaration order, so Published is 4 and Cancelled is 9.
/// </summary>
public enum VideoPublishState
{
	Project,
	Creating,
	EditingAudio,
	EditingVideo,
	Published,
	Ended,
	EditAudioEnd,
	EditVideoEnd,
	CopyrightTakedown,
	Cancelled
}
