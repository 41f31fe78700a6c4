/*
 * Hands out identifiers: a counter kept in PlayerPrefs that persists across sessions, and a random
 * eight-character string of uppercase letters and digits.
 */
using System;
using System.Linq;
using UnityEngine;

public class SA_IdFactory {

    const string PP_ID_KEY = "SA_IdFactory_Key";
    // One generator for every read: generators built in quick succession can share a time seed.
    static readonly System.Random random = new System.Random();

    public static int NextId {
        get {


            // The first read ever returns 1. Each later read returns the stored value plus one and
            // writes it back, so every read uses up an id.
            int id = 1;
            if (PlayerPrefs.HasKey(PP_ID_KEY)) {
                id = PlayerPrefs.GetInt(PP_ID_KEY);
                id++;
            }

            PlayerPrefs.SetInt(PP_ID_KEY, id);

            return id;
        }
    }



    public static string RandomString {
        get 
        {
            string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, 8)
                .Select(s => s[random.Next(s.Length)])
                .ToArray());
        }
    }
}
