using UnityEngine;

public static class TransformUtility {
	/// <summary>
	/// Gives "to" the world position and rotation of "from", and each child of "to" those of the
	/// child of "from" with the same name, all the way down.
	/// </summary>
	public static void CopyTransformsRecurse (Transform from, Transform to) {
		to.position = from.position;
		to.rotation = from.rotation;
		foreach (Transform child in to) {
			Transform source = from.Find(child.name);
			if (source != null)
				CopyTransformsRecurse(source, child);
		}
	}
}
