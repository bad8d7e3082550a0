/// <summary>
/// The slot order of DataRecord.values.
/// </summary>
[System.Serializable]
public enum EnumRecordScope { Level, Game, Global }
