/// <summary>
/// Default is listed first, so it is the value 0 that an unset field of this enum holds.
/// </summary>
[System.Serializable]
public enum ScoreDisplayFormat { Default, Commas, Money, Time, Percent }
