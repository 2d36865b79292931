/*
 * Holds an unassigned PlayCharacter field and an empty parameterless constructor.
 */
using UnityEngine;

public class CharacterAIController
{
    PlayCharacter character;

    public CharacterAIController()
    {

    }
}
