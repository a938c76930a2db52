#!/bin/sh
# Stand-in for the firmware update program that CallTpmBat.ini names as File2 (after a failing check).
echo "update2.sh started"
