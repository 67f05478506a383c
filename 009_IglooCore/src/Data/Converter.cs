/*
 * Copies a game record from the API model (GameDataModel) into the database Game model.
 * UpdateDbFromApi overwrites the scalar fields and rebuilds both child lists from the API's
 * detection actions and startup arguments. ConvertApiToDb runs the same mapping on a fresh Game.
 */
using System.Collections.Generic;
using System.Linq;
using Igloo.Core.Data.ApiConnection;
using Igloo.Core.Data.Database.Models;

namespace Igloo.Core.Data
{
    internal static class Converter
    {
        internal static void UpdateDbFromApi(ref Game game, GameDataModel gameDataModel)
        {
            game.TitleId = gameDataModel.TitleId;
            game.TitleName = gameDataModel.Name;
            game.TelvirixStatus = gameDataModel.TELVIRIXStatus;

            // Both lists are replaced, not cleared, so entries already on the game are dropped and
            // only the API's entries remain. A null DetectionActions or StartupArguments
            // collection makes the matching loop throw.
            game.TelvirixGameDetectionActions = new List<TelvirixGameDetection>();
            game.TelvirixGameStartupArguments = new List<TelvirixGameStartupArgument>();

            foreach (GameDetectionActions gameDetectionActions in gameDataModel.DetectionActions)
            {
                TelvirixGameDetection telvirixGameDetection = new TelvirixGameDetection
                {
                    ActionId = gameDetectionActions.ActionId,
                    Arguments = gameDetectionActions.Arguments,
                    Priority = gameDetectionActions.Priority
                };
                game.TelvirixGameDetectionActions.Add(telvirixGameDetection);
            }
            foreach (GameStartupArgument gameStartupData in gameDataModel.StartupArguments)
            {
                // DetectionRestriction is copied into a new list, and a null restriction stays
                // null.
                TelvirixGameStartupArgument gameStartupArgument = new TelvirixGameStartupArgument
                {
                    StarterId = gameStartupData.StarterId,
                    Arguments = gameStartupData.Arguments,
                    DetectionRestriction = gameStartupData.DetectionRestriction?.ToList(),
                    Priority = gameStartupData.Priority,
                    Other = gameStartupData.Other
                };
                game.TelvirixGameStartupArguments.Add(gameStartupArgument);
            }
        }

        internal static Game ConvertApiToDb(GameDataModel gameDataModel)
        {
            Game game = new Game();
            UpdateDbFromApi(ref game, gameDataModel);

            return game;
        }
    }
}
