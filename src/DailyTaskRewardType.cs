/*
 * Declares the two daily task reward kinds, blueprints and coins.
 */
using UnityEngine;

public enum DailyTaskRewardType { Blueprints, Coins }
