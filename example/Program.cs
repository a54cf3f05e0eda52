/*
 * Takes an optional config folder and neck level from the arguments. The folder defaults to
 * BepInEx/config under the working directory and the level to 3. It starts the world with that
 * folder, has a tamed neck of that level lay an egg, and prints the egg's quality, the neck's
 * drops, its ragdoll loot and a spawned boiled egg's food values. Destroying the plugin's object
 * last writes the config file.
 */
using System;
using System.IO;
using System.Linq;
using TameableNeck.Example;
using UnityEngine;

// Loads the plugin as BepInEx does, starts a world, and lets a tamed neck breed and die.
string configPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
// int.Parse throws on a second argument that is not a whole number.
int level = args.Length > 1 ? int.Parse(args[1]) : 3;
World.Start(configPath);

GameObject neck = World.SpawnNeck(level, tamed: true);
neck.GetComponent<Procreation>().Procreate(); // pregnant
neck.GetComponent<Procreation>().Procreate(); // lays an egg
Console.WriteLine($"Egg quality: {GameObject.Find("BTN_NeckEgg(Clone)").GetComponent<ItemDrop>().m_itemData.m_quality}");

ItemDrop.ItemData.SharedData boiledEgg = UnityEngine.Object.Instantiate(ZNetScene.instance.GetPrefab("BTN_NeckEgg_Boiled")).GetComponent<ItemDrop>().m_itemData.m_shared;

CharacterDrop characterDrop = neck.GetComponent<CharacterDrop>();
characterDrop.GenerateDropList();
Console.WriteLine($"Neck drops: {string.Join(", ", characterDrop.m_drops.Select(drop => drop.m_prefab.name))}");
Console.WriteLine($"Ragdoll loot: {string.Join(", ", World.Ragdoll(characterDrop).m_loot.Select(loot => $"{loot.Key.name} x{loot.Value}"))}");
Console.WriteLine($"Boiled egg: food {boiledEgg.m_food}, stamina {boiledEgg.m_foodStamina}, eitr {boiledEgg.m_foodEitr}, burn time {boiledEgg.m_foodBurnTime}, regen {boiledEgg.m_foodRegen}");

// Destroying the object destroys its components, the plugin among them, and the plugin writes the
// config file as it is destroyed.
UnityEngine.Object.Destroy(World.Plugin.gameObject);
Console.WriteLine($"Config saved: {Path.Combine(configPath, "seltetor.TameableNeck.cfg")}");
