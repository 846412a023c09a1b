using System.Collections.Generic;

/// <summary>
/// Downloaded resources of every exercise, by exercise id text. DataGameMapper creates the
/// dictionary on first use and each of its loaders replaces its exercise's entry.
/// </summary>
public static class GameDataPool
{
    public static Dictionary<string, ResourceGame> resources;
}
