/*
 * Declares a panel component with no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPanel : MonoBehaviour
{
}
