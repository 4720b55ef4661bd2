/*
 * Tells whether to show the first-play message for an event stage, using the same test that
 * decides the stage's "new" icon.
 */
using Model;

namespace View {
  public static class EventHelper {
    public static bool ShowFirstEventPlayMessage(User user, Model.Stage eventStage) {
      return StageHelper.ShouldShowNewIconForStage(eventStage, user);
    }
  }
}
