/*
 * Holds one achievement identifier as a string constant for lookup by name.
 */
using UnityEngine;

public static class GPGSIds
{
    public const string achievement_ranking = "ACHIEVEMENT_ID_PLACEHOLDER";
}
