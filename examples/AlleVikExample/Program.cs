using System;
using AlleVik;

// Encrypts the text given on the command line with Des and Security, then decrypts it back.
class Program
{
    static void Main(string[] args)
    {
        string text = string.Join(" ", args);
        string des = Des.Encode(text);
        string aes = Security.Encrypt(text);
        Console.WriteLine("DES: " + des);
        Console.WriteLine("AES: " + aes);
        Console.WriteLine("DES back: " + Des.Decode(des));
        Console.WriteLine("AES back: " + Security.Decrypt(aes));
    }
}
