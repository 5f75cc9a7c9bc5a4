/// <summary>
/// Two dialog kinds: Dialog at zero and Question at one.
/// </summary>
[System.Serializable]
public enum DialogType
{
    Dialog, Question
}
