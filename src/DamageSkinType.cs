/// <summary>
/// Names three damage skin states: none, glass crash, full crash.
/// </summary>
public enum DamageSkinType {
  None,
  GlassCrash,
  FullCrash
}
