/*
 * Holds serializable settings for health bars, pulse timing and the base; the constructor creates
 * each sub-config and fills in defaults, such as a 30 by 6 bar and a base with 10000 health and 75
 * of 1000 energy.
 */
using UnityEngine;

[System.Serializable]
public class Configurations
{
    public HealthBarConfig      healthBar;
    public PulseManagerConfig   pulseManagerConfig;
    public BaseConfig           baseConfig;

    public Configurations()
    {
        healthBar = new HealthBarConfig();
        healthBar.width             = 30;
        healthBar.height            = 6;
        healthBar.friendlyColor     = Color.green;
        healthBar.enemyColor        = Color.red;

        pulseManagerConfig = new PulseManagerConfig();
        pulseManagerConfig.pulseTime = 0.5f;

        baseConfig = new BaseConfig();
        baseConfig.health = 10000;
        baseConfig.maxEnergy = 1000;
        baseConfig.startEnergy = 75;
    }
}
