/*
 * Declares an empty singleton component with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class RewardCanvas : MonoSingle<RewardCanvas> {
}
