! Songs are file names in this folder, one a line.
#MAINMENUMUSIC [main menu]
menu_1.wav
menu_2.wav
#GAMEMUSIC [levels]
game_1.wav
game_2.wav
