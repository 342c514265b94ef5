/*
 * Declares SavedGame as a class with no fields, constructors or methods.
 */
using Newtonsoft.Json;
using UnityEngine;

public class SavedGame
{
    
}
