using UnityEngine;

/// <summary>
/// Only for Internal Usage 
/// </summary>
internal interface ISingletonMonoBehaviour {
	/// <summary>
	/// Reports whether this component is the designated singleton instance.
	/// </summary>
	bool isSingletonObject { get; }
}
