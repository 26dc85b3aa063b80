/*
 * Holds two sets of static prize numbers for ten prize types: every sell_ value is 8, and the ec_
 * values range from 4 to 300. They are public mutable statics, so any code can change them at
 * runtime.
 */
using UnityEngine;

public class PrizeConfig
{
    public static int sell_Dice = 8;
    public static int sell_Melon = 8;
    public static int sell_Watch = 8; 
    public static int sell_Shoes = 8; 
    public static int sell_Tide = 8; 
    public static int sell_Iphone = 8; 
    public static int sell_Cup = 8; 
    public static int sell_Hat = 8; 
    public static int sell_Gloves = 8; 
    public static int sell_Car = 8; 

    public static int ec_Dice = 100;
    public static int ec_Melon = 200;
    public static int ec_Watch = 300;
    public static int ec_Shoes = 20;
    public static int ec_Tide = 30;
    public static int ec_Iphone = 50;
    public static int ec_Cup = 5;
    public static int ec_Hat = 20;
    public static int ec_Gloves = 4;
    public static int ec_Car = 5;
}
