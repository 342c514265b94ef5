/*
 * Declares the rune inventory view that RunePanel references.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RuneInventoryPanel : MonoBehaviour
{

}
