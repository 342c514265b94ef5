/*
 * Empty GameScreen subclass that declares no members of its own.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SavedSlotScreen : GameScreen {
}
