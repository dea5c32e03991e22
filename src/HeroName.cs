/*
 * Flag values let heroes combine, e.g. Scarlett | Alari = 5.
 */
using System;

[Serializable]
[Flags]
public enum HeroName
{
    None = 0,
    Scarlett = 1,
    Ragnar = 2,
    Alari = 4,
    XTerminate = 8,
    Larry = 16
}
