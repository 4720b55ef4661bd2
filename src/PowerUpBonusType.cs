/*
 * Power-up bonus kinds: None, two currency bonuses and seven collectible categories. None is 0, so
 * an unset value reads as no bonus.
 */
using UnityEngine;

public enum PowerUpBonusType
{
	None,
	BonusSoftCurrency,
	BonusHardCurrency,
	BonusCollectibleArtsLiterature,
	BonusCollectibleEntertainment,
	BonusCollectibleGeography,
	BonusCollectibleHistory,
	BonusCollectibleLanguage,
	BonusCollectibleLifestyle,
	BonusCollectibleScience,
}
