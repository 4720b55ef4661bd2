/*
 * Fills each configured power-up slot for a user's next game from a settings override for that
 * game and slot, and falls back to a random stage pick when no override is set or it parses to
 * None.
 */
using System.Collections.Generic;
using Model;

public static class FTUEPowerUps
{

	public static List<PowerUp> Get(User user, Stage stage)
	{
		var powerups = new List<PowerUp>();

		var gameId = 1;
		if (user != null) {
			gameId = user.NumberOfGamesCompleted + 1;
		}

		for (var i = 0; i < SettingsStore.GetInt("number_of_power_ups"); i++) {
			// For a user with 2 completed games, slot 0 reads
			// "ftue_rigged_powerups_game_3_powerup_1".
			var key = "ftue_rigged_powerups_game_" + gameId + "_powerup_" + (i + 1);
			if (!SettingsStore.ContainsKey(key)) {
				powerups.Add(PowerUpStore.ChooseRandomPowerUp(stage, i));
				continue;
			}

			var overrideString = SettingsStore.GetString(key);
			var overrideType = overrideString.Camelize().ParseEnum<PowerUpType>();

			if (overrideType == PowerUpType.None) {
				powerups.Add(PowerUpStore.ChooseRandomPowerUp(stage, i));
			} else {
				powerups.Add(PowerUpStore.GetPowerUpByType(overrideType));
			}
		}

		return powerups;
	}
}
