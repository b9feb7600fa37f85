namespace GooglePlayGames.BasicApi
{
    using System;

    /// <summary>
    /// Represents a function that can decrypt the encrypted data passed.  The data to be decrypted will
    /// always be exactly <see cref="GooglePlayGames.BasicApi.ISavedGameMetadata.TotalSize"/> bytes long,
    /// you do not need to handle padding.  If <c>encrypt</c> is true, the returned data
    /// should be exactly the same length. If it is false it may be up to 512K less than the input data.
    /// </summary>
    /// <param name="encrypt">If <c>true</c> then encrypt the buffer, otherwise do not.</param>
    /// <param name="data">The buffer to operate on.</param>
    /// <returns>Byte buffer.</returns>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
