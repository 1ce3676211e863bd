/*
 * Makes every listed faction hostile or friendly toward one chosen faction, depending on
 * makeEnemy. TeamsInfo is then refreshed once, after all pairs are changed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("NPC/AI/Change Fraction aggresiveness")]
    public class ChangeFractionAggressiveness : Action, IOnEnterHandler
    {
        [SerializeField]
        List<FractionReference> fractions;

        [SerializeField]
        FractionReference fractionToBeSet;

        [SerializeField]
        bool makeEnemy = true;
        void IOnEnterHandler.OnEnter(Transition transition)
        {
            if(makeEnemy)
            {
                foreach (var item in fractions)
                {
                    // Each call pairs a listed faction with the same fractionToBeSet. An empty
                    // list changes nothing but still triggers the refresh.
                    TeamsInfo.Info.MakeEnemy(item.Reference, fractionToBeSet.Reference, true);
                }
            }
            else
            {
                foreach (var item in fractions)
                {
                    TeamsInfo.Info.MakeFriend(item.Reference, fractionToBeSet.Reference);
                }
            }
            TeamsInfo.Info.ForceUpdate();
        }
    }
}
