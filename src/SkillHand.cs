/*
 * A hand for skill cards that adds a list of skills.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillHand : Hand
{
    public List<Shop.Skills> playSkills;
}
