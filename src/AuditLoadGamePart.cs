public static class AuditLoadGamePart
{
    /// <summary>
    /// True when the part being opened is the one the learner is already on.
    /// </summary>
    public static bool reloadOrLearnAgain;
}
