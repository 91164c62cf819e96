/*
 * Delegate types for localization: one decodes text content into a Collection, the other loads a
 * TextAsset by path.
 */
using UnityEngine;
namespace ULocalization
{
    public delegate Collection Decoder(string content);
    public delegate TextAsset Loader(string path);
}
