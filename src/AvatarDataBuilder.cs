/*
 * Fluent builder that fills an AvatarData one field at a time, with each setter returning the
 * builder so calls chain, and Build handing back the result.
 */
using System;
using Model;
using UnityEngine;

public class AvatarDataBuilder
{
    /// <summary>
    /// AvatarData is a struct, so Build returns a copy, and later setter calls on this builder do
    /// not change a value already built.
    /// </summary>
    AvatarData data = new AvatarData();

    public AvatarDataBuilder TitleReference(String titleReference)
    {
        data.TitleReference = titleReference;
        return this;
    }

    public AvatarDataBuilder AvatarSprite(Sprite sprite)
    {
        data.AvatarSprite = sprite;
        return this;
    }

    public AvatarDataBuilder BackgroundSprite(Sprite sprite)
    {
        data.BackgroundSprite = sprite;
        return this;
    }

    public AvatarDataBuilder PlayerIdentifier(PlayerIdentifier identifier)
    {
        data.Identifier = identifier;
        return this;
    }

    public AvatarData Build()
    {
        return data;
    }
}
