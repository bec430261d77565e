/*
 * Fakes a ranked leaderboard of up to maxUsers players, based on the player's total gold. Awake
 * picks 100 random bot names and calls CalculateMyPos. That method finds the player's gold tier in
 * cus and interpolates a rank inside it. It regenerates the bots' scores whenever the tier
 * changes, and in the last tier it may move the player into a top-100 slot. GetLeaderboard and
 * GetMyLeaderboard build display entries from that state, each reading the gold total again. myPos
 * only changes when CalculateMyPos runs, so it must be called again after gold changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LeaberboardPopulator : MonoBehaviour {

    [Header("REFERENCES")]
    public Game_Manager game_Manager;
    public Ui_Manager ui_Manager;

    /// <summary>
    /// Rank given to a player with no gold; the first tier's interpolation starts from this value.
    /// </summary>
    public int maxUsers = 100000;
    /// <summary>
    /// Gold tiers set in the Inspector. CalculateMyPos walks them in array order, so ranks only
    /// fall as gold rises when maxGold rises and maxUsers falls along the array.
    /// </summary>
    public Cus[] cus;
    /// <summary>
    /// Pool of bot names; Awake cuts it down to the 100 used on the board.
    /// </summary>
    List<string> names = new List<string>();
    /// <summary>
    /// The bot board, with index 0 as the best entry. Its length of 100 sets how many names are
    /// kept and which ranks count as inside the board.
    /// </summary>
    CustomLeaderboard[] customLeaderboard= new CustomLeaderboard[100];
    /// <summary>
    /// myPos is the player's zero-based rank. myIndex is the chosen tier and starts at -1, so the
    /// first calculation that finds a tier always counts as a tier change and generates bot scores.
    /// </summary>
    int myPos = 1000000, myIndex=-1;

	// Use this for initialization
	void Awake () {
        // The pool must hold at least customLeaderboard.Length names for GetRange below to
        // succeed.
        names.Add("Crazy Anyone");
        names.Add("Big Ben");
        names.Add("Garden Heart");
        names.Add("butterfly");
        names.Add("Sinister");
        names.Add("It Wasn’t Me");
        names.Add("Miss Kick");
        names.Add("Grey Mare");
        names.Add("You are so Wonk");
        names.Add("Sidewalk Enforcer");
        names.Add("Teen punch");
        names.Add("White Sand");
        names.Add("Say cute");
        names.Add("Teen Rose");
        names.Add("Life Racer");
        names.Add("Doom");
        names.Add("Independent Melvin");
        names.Add("WarSyndrome");
        names.Add("Always Teste");
        names.Add("Diva hot");
        names.Add("Tacklebox");
        names.Add("forgivingyou");
        names.Add("Little Miss Piggy");
        names.Add("Dimples");
        names.Add("Little Miss Cupcake");
        names.Add("Angel Snowflakes");
        names.Add("Honeycomb");
        names.Add("Crazy Leader");
        names.Add("Brutal");
        names.Add("Lovely Lights");
        names.Add("Apple Honeypie");
        names.Add("The Prophet");
        names.Add("hipsterizeddolls");
        names.Add("little");
        names.Add("Sky Bully");
        names.Add("Snerus");
        names.Add("Dear sweetie");
        names.Add("Far Racer");
        names.Add("Muffinhead");
        names.Add("Fruity Touch");
        names.Add("mr. mister");
        names.Add("Awesome Honey");
        names.Add("Lemon Honeypie");
        names.Add("deliriousmistakes");
        names.Add("Marshmallow Honey");
        names.Add("Mike Adamle");
        names.Add("Kunning king");
        names.Add("Atomic Rooster");
        names.Add("Fairy Fresh");
        names.Add("Lovely Poison");
        names.Add("OrdinaryGentelman");
        names.Add("1ddreamoutloud");
        names.Add("Firestix");
        names.Add("Bold Style");
        names.Add("Gunhawk");
        names.Add("Passion");
        names.Add("Dry Fisher");
        names.Add("Teen Touch");
        names.Add("Strange Evil");
        names.Add("Internet Princess");
        names.Add("Zenith Lead");
        names.Add("Best Peace");
        names.Add("Xoom lady");
        names.Add("Turnip King");
        names.Add("Teen Hug");
        names.Add("Geordie");
        names.Add("Bean Basket");
        names.Add("Take Away");
        names.Add("Dolly");
        names.Add("OpelSpeedster");
        names.Add("Hiphop");
        names.Add("AWESOME LYK THaT");
        names.Add("Lasmo");
        names.Add("Slow Trot");
        names.Add("Cool pineapple");
        names.Add("Doll Face");
        names.Add("Shy Doll");
        names.Add("Oodles");
        names.Add("Rainbow Doll");
        names.Add("Cross Thread");
        names.Add("NONAME");
        names.Add("POTATO LOVER");
        names.Add("Space Walker");
        names.Add("Troll");
        names.Add("Born confused");
        names.Add("Pine Echo");
        names.Add("Ridge Runner");
        names.Add("Honeybear");
        names.Add("NoisYBoY");
        names.Add("Angel Memories");
        names.Add("Cutie");
        names.Add("Honey bear Doll");
        names.Add("Feature Swag");
        names.Add("Honey");
        names.Add("2Star Princess");
        names.Add("Nightmare King");
        names.Add("Cool guy");
        names.Add("Foxface");
        names.Add("Elegant Point");
        names.Add("Technophyle");
        names.Add("Yellow Menace");
        names.Add("NetFreak");
        names.Add("Criss Cross");
        names.Add("WarlockOPain");
        names.Add("JesusoChristo");
        names.Add("Pebble Wanderer");
        names.Add("Melody");
        names.Add("Bite Glory");
        names.Add("Yes Time");
        names.Add("Blossom");
        names.Add("Mr. Lucky");
        names.Add("Heavenly");
        names.Add("Babykins");
        names.Add("Honey Girl");
        names.Add("Garden Rose");
        names.Add("Quiet Lantern");
        names.Add("Smile Somewhat");
        names.Add("Girly");
        names.Add("AmazingHuh");
        names.Add("Canadian Violinist");
        names.Add("Love Speeder");
        names.Add("Tight Sight");
        names.Add("lovely");
        names.Add("Kitty Dance");
        names.Add("Angel Lamb");
        names.Add("Awesome me");
        names.Add("Angel twins");
        names.Add("Maple Drift");
        names.Add("Cuddle Bear");
        names.Add("Bold Touch");
        names.Add("Cozy button");
        names.Add("Kisses");
        names.Add("Neophyte Believer");
        names.Add("Hangman");
        names.Add("Angel Froggie");
        names.Add("fire3232");
        names.Add("Starhawke Mystery");
        names.Add("Lollipop Honey Bear");
        names.Add("Dawnofdusk");
        names.Add("aranamor");
        names.Add("Old Regret");
        names.Add("Elegant Friendship");
        names.Add("The Dude");
        names.Add("Raging Again");
        names.Add("Awesome pie");
        names.Add("Velvet Comet");
        names.Add("Meman5000");
        names.Add("Sarah");
        names.Add("camerashy443");
        names.Add("Piggy Honeybear");
        names.Add("Cybertron");
        names.Add("evil weevil");
        names.Add("haltyoudoglovers");
        names.Add("Doll Diamond");
        names.Add("kartier klass");
        names.Add("thegirl withstarsforeyes");
        names.Add("Windy Miller");
        names.Add("Facer Racer");
        names.Add("Your parenting stinks");
        names.Add("Pink Garden");
        names.Add("zada2011");
        names.Add("Enough is enough");
        names.Add("Silver");
        names.Add("raremixedchick");
        names.Add("Mr. Peppermint");
        names.Add("Hellboy");
        names.Add("bearhugs");
        names.Add("Moon killer");
        names.Add("Bugger");
        names.Add("Scott Evil");
        names.Add("Hideki Ryuga");
        names.Add("Grenade Sucker");
        names.Add("Howling Swede");
        names.Add("Doll");
        names.Add("snowflake");
        names.Add("Beauty");
        names.Add("I Ran Over The Easter Bunny");
        names.Add("Copper Kettle");
        names.Add("Bob");
        names.Add("Grace Shower");
        names.Add("Honey Blossom Dimples");
        names.Add("Rainbow Blooms");
        names.Add("Shadow of Love");
        names.Add("livingfree8");
        names.Add("Tricky Mind");
        names.Add("Misty Harbor");
        names.Add("sweetie");
        names.Add("Handy Man 7");
        names.Add("Day Hawk");
        names.Add("Teen Boo");
        names.Add("Wild Born");
        names.Add("Rusty Compass");
        names.Add("RedKingdom");
        names.Add("Planted Brain");
        names.Add("Ice Geek");
        names.Add("Pink Style");
        names.Add("Paper Falcon");
        names.Add("printer");
        names.Add("Just Ice");
        names.Add("Honey Stars Twinkles");
        names.Add("negatorri");
        names.Add("Luis");
        names.Add("Looney Looser");
        names.Add("lets run away to yesterday");
        names.Add("Metalhead");
        names.Add("Pink prank");
        names.Add("I Best");
        names.Add("Insta Genius");
        names.Add("Daily Punch");
        names.Add("Hyper");
        names.Add("mylifesabeautifuldisaster");
        names.Add("yourea lion");
        names.Add("Panic Point");
        names.Add("Tattoo Puncher");
        names.Add("Erak606");
        names.Add("Haggy Pie");
        names.Add("Little Cobra");
        names.Add("Luvitus");
        names.Add("Blue Bus");
        names.Add("Epic angel");
        names.Add("Seven Shots");
        names.Add("Cute sugar");
        names.Add("Lime Green Soda");
        names.Add("SavageClown");
        names.Add("Frozen");
        names.Add("DosentAnyoneCare");
        names.Add("Cruiser");
        names.Add("Lord voldemort");
        names.Add("Silent Anchor");
        names.Add("Queen Honey Blossom");
        names.Add("Deal Looser");
        names.Add("Kitty Melody");
        names.Add("GouGou");
        names.Add("Fresh Foam");
        names.Add("Kitty Bloom");
        names.Add("Fiddlesticks");
        names.Add("RandomIdoit");
        names.Add("Bodhi");
        names.Add("Swag Grant");
        names.Add("geez");
        names.Add("Pink Page");
        names.Add("TEH CATFACE");
        names.Add("OverKill");
        names.Add("Rainbow Kitty");
        names.Add("Meat Duck");
        names.Add("unic0rns taking0ver");
        names.Add("Dear angel");
        names.Add("Cool strawberry");
        names.Add("Shiny Seashells");
        names.Add("TallButShort");
        names.Add("Lovely Dear");
        names.Add("Tina Fey");
        names.Add("beyond my thoughts");
        names.Add("Glamorous angel");
        names.Add("Dove girl");
        names.Add("they’re lying 2 u");
        names.Add("Rock");
        names.Add("Star Shadow");
        names.Add("Little Trout");
        names.Add("Silent Eyes");
        names.Add("Zoropie5");
        names.Add("Couch King");
        names.Add("Rainbow Colours");
        names.Add("Marshmallow Man");
        names.Add("Super Nigga");
        names.Add("estrellaceleste");
        names.Add("Passion Fruit");
        names.Add("Darling Dragon");
        names.Add("pooldude");
        names.Add("Hitch Hiker");
        names.Add("Monster");
        names.Add("silverboyp");
        names.Add("infinity skylines");
        names.Add("Nightmare");
        names.Add("PrincessLand");
        names.Add("Dark");
        names.Add("Angel Wonderland");
        names.Add("Gozmit");
        names.Add("Lil Okie");
        names.Add("Toxic");
        names.Add("Chzydeath");
        names.Add("Jolly");
        names.Add("SecretAgent");
        names.Add("Lollipop Princess");
        names.Add("deano");
        names.Add("I Wisher");
        names.Add("Infinite");
        names.Add("runfromp");
        names.Add("marett");
        names.Add("s a v anna h");
        names.Add("5th angel");
        names.Add("Pill Head");
        names.Add("Sober Slap");
        names.Add("CryingRock");
        names.Add("Last Min stand on the Earth");
        names.Add("Peppermint Kisses");
        names.Add("meN@ citY");
        names.Add("Freaky Fred Creep");
        names.Add("Dredd");
        names.Add("pretty");
        names.Add("Entertain me");
        names.Add("Lunar Pebble");
        names.Add("Bear In The Big Blue House");
        names.Add("Moon Down");
        names.Add("Greek Goat");
        names.Add("Dave Days");
        names.Add("Teen Graph");
        names.Add("Happy");
        names.Add("Still Dancer");
        names.Add("Rose Rain");
        names.Add("mywholeotherworld");
        names.Add("SmartGeek");
        names.Add("Bad Captain");
        names.Add("Amber Sprout");
        names.Add("Honey Maker");
        names.Add("IThinkALot");
        names.Add("Muffins");
        names.Add("Cuteness");
        names.Add("Glitter");
        names.Add("Yeah Me");
        names.Add("Trumphant Loser");
        names.Add("hipster retspih");
        names.Add("capncrunchcx");
        names.Add("Afro head");
        names.Add("Lover Dropper");
        names.Add("El Pollo Loco");
        names.Add("Jellybeans");
        names.Add("Couldnt Find Good Name");
        names.Add("SmothersTheWorld");
        names.Add("Awesome Dreamer");
        names.Add("dacutiepuppy");
        names.Add("Lovely Dove");
        names.Add("Mind Freezer");
        names.Add("Angel Munchkin");
        names.Add("Papa Smurf");
        names.Add("Honey Sweet Lips");
        names.Add("last1youlove");
        names.Add("catlover2011");
        names.Add("Thunder Sprout");
        names.Add("CANTfindKEYBOARD");
        names.Add("IcyFlame");
        names.Add("Smart Swag");
        names.Add("Lucky Pinwheel");
        names.Add("Tweety Sweetie");
        names.Add("Prometheus");
        names.Add("peap0ds");
        names.Add("I World");
        names.Add("Angel Honeybear");
        names.Add("Shadow");
        names.Add("Warior135");
        names.Add("Angel Cherub");
        names.Add("JRyno");
        names.Add("Honey Doll");
        names.Add("Lily");
        names.Add("Red Queen");
        names.Add("lue20012");
        names.Add("No Limits");
        names.Add("Honey bear Sunflower");
        names.Add("0hhey beautiful");
        names.Add("fairy");
        names.Add("Foxy");
        names.Add("KyoDemer");
        names.Add("Swerve");
        names.Add("PrincessKingdom");
        names.Add("Neo");
        names.Add("Gamer Simmer");
        names.Add("Awesome angel");
        names.Add("Swag Swamped");
        names.Add("k happiness");
        names.Add("Lol Fool");
        names.Add("Darvince");
        names.Add("Glimmer Bug");
        names.Add("High Beam");
        names.Add("Syfaro");
        names.Add("if only weknew");
        names.Add("Snow Princess");
        names.Add("Doll beautiful");
        names.Add("Honeycake");
        names.Add("Say Something");
        names.Add("CoreFinder");
        names.Add("MineMan 620");
        names.Add("Flyswat");
        names.Add("Ms. JB");
        names.Add("Kozmo");
        names.Add("Crashtest");
        names.Add("baby");
        names.Add("Frustrated Monk");
        names.Add("Looser Bad");
        names.Add("how tobe indie");
        names.Add("Frosty Acorn");
        names.Add("Jelly Fish");
        names.Add("liivey0urlifee");
        names.Add("Flower Fine");
        names.Add("Baking Brain");
        names.Add("Draconus");
        names.Add("Bubbly");
        names.Add("Mistalee");
        names.Add("Sweet Quail");
        names.Add("Boomn4x4");
        names.Add("g00d vib3zzz");
        names.Add("Cute Pixel");
        names.Add("Gone by by");
        names.Add("Deal Cereal");
        names.Add("Live Pink");
        names.Add("Squatch");
        names.Add("Ego Ever");
        names.Add("woowoo678");
        names.Add("broswen");
        names.Add("Hello Goodbye");
        names.Add("chiquitita");
        names.Add("Hamish");
        names.Add("Genius General");
        names.Add("angelic");
        names.Add("Snow Angel");
        names.Add("Mind Probe");
        names.Add("TheChillPixel");
        names.Add("Smiling Face");
        names.Add("Miss T");
        names.Add("Drifting Cloud");
        names.Add("Successful Loser");
        names.Add("DontStealMyBacon");
        names.Add("chan theillest");
        names.Add("Jelly Bean Brownies");
        names.Add("Disco Psycho");
        names.Add("almidi");
        names.Add("Squirrel Nuts");
        names.Add("Redwild10");
        names.Add("GamingChanging");
        names.Add("Tiny Wrestler");
        names.Add("Zkyo");
        names.Add("Cheeky girl");
        names.Add("Heart");
        names.Add("Angel Goldfish");
        names.Add("Chuckles");
        names.Add("Honey Stars Sunshine");
        names.Add("Em0srawk");
        names.Add("Bear");
        names.Add("SeaBoundRhino");
        names.Add("Cute light");
        names.Add("Deal Anneal");
        names.Add("Tidal Whisper");
        names.Add("Sunny Meadow");
        names.Add("ayee erbear");
        names.Add("Rainblow Bubbles");
        names.Add("Broomspun");
        names.Add("CoreOfLore");
        names.Add("Camille Grammer");
        names.Add("CyberKing");
        names.Add("Oops Lady");
        names.Add("Brain Dead");
        names.Add("ANONYMOUS");
        names.Add("just some teenager");
        names.Add("Thrasher");
        names.Add("Angelberry");
        names.Add("Midnight Rambler");
        names.Add("Coral Breeze");
        names.Add("Tulip Bed");
        names.Add("Elegant pin up");
        names.Add("Awesomus Maximus");
        names.Add("Honey Bell");
        names.Add("White Storm");
        names.Add("Kingdom Warrior");
        names.Add("DivinityV2");
        names.Add("Silvermoon");
        names.Add("sparkling lace");
        names.Add("Sandbox");
        names.Add("Jade Bad");
        names.Add("Cute Eyes");
        names.Add("Random Burglar");
        names.Add("Cute");
        names.Add("Rosanna");
        names.Add("Batman");
        names.Add("Hazel Spark");
        names.Add("News Deal");
        names.Add("Zod");
        names.Add("mycrownmykingdom");
        names.Add("Little Gorilla");
        names.Add("Enigma");
        names.Add("Baby Dream");
        names.Add("Pie sweetness");
        names.Add("OmnipotentBeing");
        names.Add("Blonde Bond");
        names.Add("No Rules");
        names.Add("Maple Leaf");
        names.Add("Jaycee");
        names.Add("angelic smiles");
        names.Add("Avenger");
        names.Add("Bramble Fox");
        names.Add("Walking Statue");
        names.Add("Yad");
        names.Add("Buckshot");
        names.Add("Fish");
        names.Add("GawdOfROFLS");
        names.Add("Flower");
        names.Add("scyp10");
        names.Add("I Has A Question");
        names.Add("Peppermint Candy");
        names.Add("Leftfoot");
        names.Add("Napalm Bomb");
        names.Add("Ghost");
        names.Add("Kitty Angel");
        names.Add("Doodles");
        names.Add("Cedar Wisp");
        names.Add("Pink Award");
        names.Add("Willow Dash");
        names.Add("sparkly");
        names.Add("Magenta");
        names.Add("Dixie");
        names.Add("Max");
        names.Add("sweet");
        names.Add("Cookie");
        names.Add("Lil Puppy Dog");
        names.Add("LokiDarkfire");
        names.Add("Scarface");
        names.Add("ForBlueS");
        names.Add("Arrow");
        names.Add("Neurotic");
        names.Add("Twitch");
        names.Add("Commando");
        names.Add("Smile Everywhere");
        names.Add("Pokie");
        names.Add("Hypnosis");
        names.Add("Happy Murcia");
        names.Add("Usernamenotfound");
        names.Add("Compact Racer");
        names.Add("Smilee Doll");
        names.Add("Eifersu");
        names.Add("Veal Deal");
        names.Add("Rooster");

        // Sorting by a random key drawn once per element shuffles the pool, so each run shows a
        // different set of names.
        var rnd = new System.Random();
        var list = names.OrderBy(x => rnd.Next()).ToList();
        // Keeps the first 100 shuffled names; GetRange throws ArgumentException if fewer exist.
        names = list.GetRange(0, customLeaderboard.Length);
        list = null;

        for (int i = customLeaderboard.Length - 1; i >= 0; i--) {
            // This score only holds until UpdateTop100 overwrites every entry, which happens once
            // CalculateMyPos finds a tier.
            customLeaderboard[i] = new CustomLeaderboard(names[i], 100000000);
        }

        // game_Manager must already be assigned here, because CalculateMyPos reads its gold.
        CalculateMyPos();
    }

    /// <summary>
    /// Works in three steps: pick a tier and interpolate a rank, regenerate bot scores if the tier
    /// changed, then check for a top-100 slot.
    /// </summary>
    public void CalculateMyPos() {
        // The total is saved gold plus the gold game_Manager holds now; every method here uses the
        // same sum.
        double myGold = PlayerPrefs_Saves.LoadTotalGold() + game_Manager.gold;
        // Kept so the method can tell whether this call moved the player into another tier.
        int beforeIndex = myIndex;

        // Reset first, so that if cus is empty and the loop never runs, the rank falls back to
        // maxUsers.
        myPos = maxUsers;
        // totalSPace and tierStartGold carry the previous tier's maxUsers and maxGold. For the
        // first tier they start at maxUsers and 0.
        double totalSPace = maxUsers;
        double tierStartGold = 0;
        for (int i = 0; i < cus.Length; i++) {

            // Picks the first tier whose maxGold exceeds the gold. The last tier is taken no
            // matter what, and then rate can pass 1, which gives a rank below that tier's
            // maxUsers.
            if(i == cus.Length - 1 || cus[i].maxGold > myGold) {
         
                double rate = (myGold - tierStartGold) / (cus[i].maxGold - tierStartGold);
                // Interpolates between the previous tier's maxUsers (or maxUsers for the first
                // tier) and this tier's maxUsers. Example: maxUsers 100000, tier 0 maxGold 1000
                // and maxUsers 50000, gold 500: 100000 - 50000 * 0.5 = 75000. Next tier maxGold
                // 10000, maxUsers 1000, gold 5500: 50000 - 49000 * 0.5 = 25500, the rate counting
                // from the previous tier's maxGold.
                myPos = (int)(totalSPace - (totalSPace - cus[i].maxUsers) * rate);
                myIndex = i;

                break;
            } else {
                // The gold is at or above this tier's bound, so this tier's end values become the
                // start of the next tier's interpolation.
                totalSPace = cus[i].maxUsers;
                tierStartGold = cus[i].maxGold;
            }
        }

        // Bot scores are regenerated only on a tier change. Within a tier they stay fixed while
        // the player's gold climbs past them.
        if(beforeIndex != myIndex) {
            UpdateTop100();
        }
        // Runs on every call, because moving within the last tier can change the top-100 slot.
        CheckPutPlayerOnTop100();
    }



    /// <summary>
    /// Only in the last tier can the player enter the bot board. There, myPos becomes an index into
    /// customLeaderboard instead of the interpolated rank.
    /// </summary>
    void CheckPutPlayerOnTop100() {
        if(myIndex == cus.Length - 1) {

            double myGold = PlayerPrefs_Saves.LoadTotalGold() + game_Manager.gold;

            // customLeaderboard[0] holds the highest bot score, because UpdateTop100 adds steps
            // going from index 99 toward 0.
            if(myGold >= customLeaderboard[0].score) {
                myPos = 0; //Yeah. You are the 1st 
            } else {//Check if can put me inside 2 - 100
                // Scans from the lowest-ranked bot upward and takes the index of the first bot
                // scoring at or above the player. For example, with bot scores falling from 3000
                // at index 0 and gold of 2500, this is the lowest-ranked bot that still has at
                // least 2500. If even the bot at index 99 is above the gold, index 99 is taken.
                // Because this branch runs only when index 0 beats the gold, some index is always
                // found.
                for (int i = customLeaderboard.Length - 1; i >= 0; i--) {
                    if (customLeaderboard[i].score >= myGold) {
                        myPos = i;
                        break;
                    }
                }
            }
        }
    }



    /// <summary>
    /// Rebuilds bot scores for the current tier. Starting from topStartGold, each entry from index
    /// 99 up to 0 adds a random step between minStep and maxStep. For example, a start of 1000 with
    /// steps of 10 to 20 gives index 99 a score of 1010 to 1020, and index 0 a score of 2000 to
    /// 3000.
    /// </summary>
    private void UpdateTop100() {
        // myIndex is a valid tier here, because this is only called after the tier loop has set
        // it.
        double baseValue = cus[myIndex].topStartGold;

        for (int i = customLeaderboard.Length - 1; i >= 0; i--) {
            // Unity's float Random.Range includes both ends, so each step falls between minStep
            // and maxStep inclusive.
            baseValue += (cus[myIndex].minStep + (cus[myIndex].maxStep - cus[myIndex].minStep) * UnityEngine.Random.Range(0f, 1f));
            customLeaderboard[i].score = baseValue;
        }
    }



    /// <summary>
    /// Returns a copy of the board, so writing the player into a slot leaves the stored bot entries
    /// unchanged. The bot at myPos is replaced only in the copy.
    /// </summary>
    public CustomLeaderboard[] GetLeaderboard() {
        double myGold = PlayerPrefs_Saves.LoadTotalGold() + game_Manager.gold;

        // 100 here matches customLeaderboard.Length.
        CustomLeaderboard[] newLb = new CustomLeaderboard[100];
        for (int i = 0; i < 100; i++) {
            newLb[i] = new CustomLeaderboard(customLeaderboard[i].name, customLeaderboard[i].score);
        }

        // When the player is outside the top 100, the copy is returned holding only bots.
        if(myPos < customLeaderboard.Length) {
            newLb[myPos].score = myGold;
            newLb[myPos].name = PlayerPrefs_Settings.LoadPlayerName();
        }

        return newLb;
    }


    /// <summary>
    /// A separate entry for the player, built from the saved player name and the current gold
    /// total.
    /// </summary>
    public CustomLeaderboard GetMyLeaderboard() {
        double myGold = PlayerPrefs_Saves.LoadTotalGold() + game_Manager.gold;

        return new CustomLeaderboard(PlayerPrefs_Settings.LoadPlayerName(), myGold);
    }



    /// <summary>
    /// Zero-based, with 0 as first place; values of 100 or more are interpolated ranks outside the
    /// board.
    /// </summary>
    public int GetMyPos() {
        return myPos;
    }

    /// <summary>
    /// True when the last-tier check placed the player in slot 0 to 99, or when an interpolated
    /// rank fell below 100.
    /// </summary>
    public bool IsInsideLeaderboard() {
        return myPos < customLeaderboard.Length;
    }

}



/// <summary>
/// A name and score pair. Its fields are mutable so GetLeaderboard can overwrite the player's slot
/// in its copy.
/// </summary>
public class CustomLeaderboard {
    public string name;
    public double score;

    public CustomLeaderboard(string name,double score) {
        this.name = name;
        this.score = score;
    }
}



/// <summary>
/// One gold tier, edited in the Inspector as an element of the cus array.
/// </summary>
[System.Serializable]
public class Cus {
    /// <summary>
    /// Gold bound that ends this tier; gold below it selects this tier, unless an earlier tier
    /// already matched.
    /// </summary>
    public double maxGold;
    /// <summary>
    /// Rank reached at maxGold; the interpolation runs from the previous tier's value to this one.
    /// </summary>
    public double maxUsers;
    /// <summary>
    /// minStep and maxStep bound the random gap between adjacent bot scores when this tier
    /// regenerates the board.
    /// </summary>
    public double minStep;
    public double maxStep;
    /// <summary>
    /// Base value that the lowest bot score, at index 99, builds on.
    /// </summary>
    public double topStartGold;
}
