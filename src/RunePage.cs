/*
 * Declares a rune page component with no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunePage : MonoBehaviour
{

}
