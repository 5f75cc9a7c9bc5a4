//if you want to add new perks just put it at the end, because of saving!!!!!!!!!!
public enum Perks { Doom, TwoMinTouch, HeroDefence, MoneyRain, BigMoneyRain }
