/*
 * Damage types: eleven named kinds, with None as the last value.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    public enum DamageType
    {
        Cold,
        Energy,
        Fire,
        Infernal,
        Lightning,
        Melee,
        Projectile,
        Psychic,
        Radiant,
        Sonic,
        Toxic,
        None,
    }
}
