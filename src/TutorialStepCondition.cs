/// <summary>
/// Three step conditions, with GenericClick at zero as the default.
/// </summary>
[System.Serializable]
public enum TutorialStepCondition { GenericClick, ButtonClick, Timed }
