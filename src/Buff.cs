/*
 * A named stat modifier with flat and fractional stat bonuses, per-turn regeneration, counter and
 * shield values, and a remaining duration. Two buffs are equal when their names match, whatever
 * their values. A buff stays active while permanent or while its duration is above zero.
 */
using UnityEngine;

public class Buff {
    public int hp;
    public int ap;
    public int atk;
    public float acc;
    public float cr;
    public float cd;
    public float eva;
    public int regenHP = 0;
    public int regenAP = 0;
    public int counter = 0;
    public float shield = 0;
    public int duration;
    public bool isPermanent;
    public string buffName;

    /// <summary>
    /// Starts every value at zero, non-permanent, under the name "none".
    /// </summary>
    public Buff() {
        buffName = "none";

        hp = 0;
        ap = 0;
        atk = 0;
        acc = 0;
        cr = 0;
        cd = 0;
        eva = 0;
        regenHP = 0;
        regenAP = 0;
        counter = 0;
        duration = 0;
        shield = 0;
        isPermanent = false;
    }

    /// <summary>
    /// Copies every field, so a stored template can be applied without sharing the instance.
    /// </summary>
    public Buff(Buff b) {
        buffName = b.buffName;

        hp = b.hp;
        ap = b.ap;
        atk = b.atk;
        acc = b.acc;
        cr = b.cr;
        cd = b.cd;
        eva = b.eva;
        regenHP = b.regenHP;
        regenAP = b.regenAP;
        counter = b.counter;
        duration = b.duration;
        shield = b.shield;
        isPermanent = b.isPermanent;
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }

        Buff b = obj as Buff;
        return Equals(b);
    }

    public bool Equals(Buff b) {
        if (b == null) {
            return false;
        }

        // Comparison is by name only, so two buffs with different numbers but the same name count
        // as equal.
        return buffName == b.buffName;
    }

    public bool HasRegenHP() {
        // Only a positive amount counts; zero or negative regeneration reports false.
        if (regenHP > 0) {
            return true;
        }

        return false;
    }

    public bool HasRegenAP() {
        if (regenAP > 0) {
            return true;
        }

        return false;
    }

    public bool HasCounter() {
        if (counter > 0) {
            return true;
        }

        return false;
    }

    public bool HasShield() {
        if (shield > 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Permanent buffs ignore duration entirely.
    /// </summary>
    public bool IsActive() {
        if (isPermanent)
            return true;

        if (duration > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Clamps at zero: 1 becomes 0, and 0 becomes -1 and is then reset to 0, so repeated calls
    /// never go negative.
    /// </summary>
    public void ReduceDuration() {
        duration--;
        if (duration <= 0)
            duration = 0;
    }
}
