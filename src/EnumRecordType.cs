/// <summary>
/// The kind of value a record holds; Level.Records assigns one per record.
/// </summary>
[System.Serializable]
public enum EnumRecordType { Int, Float, Time, Distance }
