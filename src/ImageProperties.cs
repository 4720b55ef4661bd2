/*
 * A mutable sprite-and-material pair, with a fluent builder whose setters return the builder for
 * chaining.
 */
using UnityEngine;

public class ImageProperties
{
  public ImageProperties()
  {
    this.Sprite = null;
    this.Material = null;
  }

  public Sprite Sprite { get; set; }

  public Material Material { get; set; }
}

public class ImagePropertiesBuilder
{
  private ImageProperties properties;

  public ImagePropertiesBuilder()
  {
    this.properties = new ImageProperties();
  }

  public ImagePropertiesBuilder Sprite(Sprite sprite)
  {
    this.properties.Sprite = sprite;

    return this;
  }

  public ImagePropertiesBuilder Material(Material material)
  {
    this.properties.Material = material;

    return this;
  }

  public ImageProperties Build()
  {
    // Returns the builder's own instance, so setter calls made after Build still change the object
    // already handed out.
    return this.properties;
  }
}
