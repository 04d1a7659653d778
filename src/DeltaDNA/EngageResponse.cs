/*
 * Declares a callback that receives a response string, a status code and error text.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace DeltaDNA
{
    public delegate void EngageResponse(string response, int statusCode, string error);

}
