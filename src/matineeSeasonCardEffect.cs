/*
 * Switches a card's season effect between a big and a small variant by playing or stopping each
 * variant's particle systems and setting its active state. Turning one variant on turns the other
 * off, so at most one shows at a time. A None type leaves both variants as they are.
 */
using UnityEngine;
using SSL;

internal class matineeSeasonCardEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject bigEffect;
    [SerializeField]
    private GameObject smallEffect;

    /// <summary>
    /// Each variant is looked up by type. A variant whose object is not assigned is skipped without
    /// error.
    /// </summary>
    public void TurnOnSeaseonEffect(bool isOn, ctrlCard.SeasonEffectType effectType)
    {
        if (effectType == ctrlCard.SeasonEffectType.None)
            return;

        // Turning off stops only the effect of the given type.
        if (!isOn)
        {
            if (effectType == ctrlCard.SeasonEffectType.Big)
                TurnBigEffect(false);
            else if (effectType == ctrlCard.SeasonEffectType.Small)
                TurnSmallEffect(false);
            return;
        }

        if (effectType == ctrlCard.SeasonEffectType.Big)
        {
            TurnBigEffect(true);
            TurnSmallEffect(false);
        }
        else if (effectType == ctrlCard.SeasonEffectType.Small)
        {
            TurnBigEffect(false);
            TurnSmallEffect(true);
        }
    }

    private void TurnBigEffect(bool isOn)
    {
        if (null == bigEffect)
            return;

        // Particles are played or stopped first, and then the object's active state is set to
        // match.
        SetParticles(bigEffect, isOn);
        bigEffect.SetActive(isOn);
    }

    private void TurnSmallEffect(bool isOn)
    {
        if (null == smallEffect)
            return;

        SetParticles(smallEffect, isOn);
        smallEffect.SetActive(isOn);
    }

    private void SetParticles(GameObject targetObject, bool isOn)
    {
        if (null == targetObject)
            return;

        // Collects the ParticleSystems on the target object and on its children.
        ParticleSystem[] particle = targetObject.GetComponentsInChildren<ParticleSystem>();
        if (particle != null)
        {
            foreach (ParticleSystem eachParticle in particle)
            {
                if (isOn)
                {
                    eachParticle.Play();
                }
                else
                {
                    eachParticle.Stop();
                }
            }
        }
    }
}
