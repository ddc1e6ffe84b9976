/*
 * Raises a fatal error as an exception whose message is a fixed prefix with the detail text
 * appended directly.
 */
using System;

namespace ObchodV0.Knihovna
{
    static class ZpracovaniChyb
    {
     public  static void ChybaFatalni( string text)
       {
            string cast1 = "Doslo k kriticke chybe, je nutne kontaktovat spravce aplikace:";
            throw new Exception(cast1 + text);
       }
    }
}
