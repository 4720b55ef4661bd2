using View;

public static class CarouselExtensions {
    /// <summary>
    /// The lobby panel that shows the carousel: the home panel the journey's stages, the events
    /// panel the events.
    /// </summary>
    public static ICarouselPanel PanelForCarousel(this StageHelper.Carousel carousel, HomePanel homePanel, EventsPanel eventsPanel) {
        return carousel == StageHelper.Carousel.Journey ? (ICarouselPanel)homePanel : eventsPanel;
    }
}
