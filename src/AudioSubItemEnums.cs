/// <summary>
/// Ways to pick sub-items: disabled, random, in sequence, or played together.
/// </summary>
public enum AudioPickSubItemMode 
{ 
	Disabled, 
	Random, 
	RandomNotSameTwice, 
	Sequence, 
	SequenceWithRandomStart, 
	AllSimultaneously, 
	TwoSimultaneously, 
	StartLoopSequenceWithFirst 
} 

public enum AudioSubItemType { Clip, Item }
